using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;
using Divelements.SandGrid.Specialized;
using Divelements.SandRibbon;

using IxleRen.Common.Foundation;
using IxleRen.Common.ManualVariablesEditor;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.DataProvider.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.OdinViews.Dialogs;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;
using IxleRen.Studio.Common.CAB;

namespace IxleRen.Odin.OdinViews
{
	public partial class AbstractOdinView : CommonStudioView
	{
		#region Protected Members
		protected string CurrentConditionName
		{
			get { return fCurrentConditionName; }
			set { fCurrentConditionName = value; }
		}
		#endregion
		#region Private Members
		private DocumentDataItem fManVarItems;
		private List<ManualVariableItem> fSilentVariables;
		protected bool fConditionOptionDialogWasCanceled;
		private string fCurrentConditionName = string.Empty;
		private int fCurrentPage = 1;
		private Dictionary<string, string> fRequestParameters;
		private GalleryButton[] fConditionItems;
		private bool fDataFoundForCurrentPage;
		private bool fIsLastPage;
		#endregion
		#region Constructor

		public AbstractOdinView()
		{
			InitializeComponent();
			fRequestParameters = new Dictionary<string, string>();
		}
		#endregion
		#region Properties

		protected int CurrentPage
		{
			get { return fCurrentPage; }
		}

		protected bool DataFoundForCurrentPage
		{
			get { return fDataFoundForCurrentPage; }
			set { fDataFoundForCurrentPage = value; }
		}

		public bool IsLastPage
		{
			get { return fIsLastPage; }
			set { fIsLastPage = value; }
		}
		#endregion

		#region User Settings

		/// <summary>
		/// This method saves UserSettingsDefinition of a specifiv View.
		/// </summary>
		public virtual void SaveUserSettings() {}
		#endregion

		#region Protected Methods
		protected void InitializeGrid(SandGrid grid, IxleRenDesignTimeObject sqlColumns, OdinView userView)
		{
			try
			{
				// Necessary for sorting functionality
				grid.Renderer = new MultiSortColumnRenderer();

				grid.SuspendLayout();
				grid.Columns.Clear();

				// Set "No Data" Message.
				grid.EmptyText = SR.NoDataReturned;

				// Set individual column properties from UserView
				if (userView != null)
				{
					OdinViewField viewField = null;
					for (int ndx = 0; ndx < userView.Fields.Count; ndx++)
					{
						viewField = userView.Fields[ndx];
						IxleRenDesignTimeObject viewColumn = (IxleRenDesignTimeObject)((IxleRenAbstractObject)sqlColumns).GetChild(viewField.Name, IxleRenObjectType.SQLColumn);
						if (viewColumn != null)
						{
							viewColumn.SetPropertyValue("size", "size", viewField.ColumnSize);
							viewColumn.SetPropertyValue("isvisible", "isvisible", viewField.IsColumnVisible);
							viewColumn.SetPropertyValue("@displayindex", "@displayindex", ndx);
						}
					}
				}

				// Add columns to grid control and set display index
				int[] displayIndicesList = new int[((IxleRenAbstractObject)sqlColumns).ChildCount];
				IxleRenDesignTimeObject child = null;
				for (int ndx = 0; ndx < ((IxleRenAbstractObject)sqlColumns).ChildCount; ndx++)
				{
					child = (IxleRenDesignTimeObject)((IxleRenAbstractObject)sqlColumns).GetChild(ndx);
					string dbColumnName = child.RepositoryItem.GetAttribute<string>("dbcolumnname");
					string title = StrUtil.GetLocalizedString(child.RepositoryItem.GetAttribute<string>("title"));
					if (string.IsNullOrEmpty(title))
					{
						title = dbColumnName;
					}
					bool isVisible = child.RepositoryItem.GetAttribute<bool>("isvisible");
					int size = child.RepositoryItem.GetAttribute<int>("size");

					int displayIndex;
					if (child.RepositoryItem.TryGetAttribute<int>("@displayindex", out displayIndex))
					{
						displayIndicesList[ndx] = child.RepositoryItem.GetAttribute<int>("@displayindex");
					}
					else
					{
						displayIndicesList[ndx] = ndx;
					}

					SortGridColumn gridColumn = new SortGridColumn(title);
					string tooltip = StrUtil.GetLocalizedString(child.RepositoryItem.GetAttribute<string>("description"));
					gridColumn.ToolTip = string.IsNullOrEmpty(tooltip) ? dbColumnName : string.Format("{0}: {1}", dbColumnName, tooltip);
					gridColumn.DataPropertyName = dbColumnName.ToLower(CultureInfo.InvariantCulture);
					gridColumn.Visible = isVisible;

					if (size > 0)
					{
						gridColumn.AutoSize = ColumnAutoSizeMode.None;
						gridColumn.Width = size;
					}
					else
					{
						gridColumn.AutoSize = ColumnAutoSizeMode.FitToContent;
						gridColumn.AutoSizeIncludeHeader = true;
					}

					grid.Columns.Add(gridColumn);
				}
				grid.Columns.SetDisplayIndices(displayIndicesList);
			}
			finally
			{
				grid.ResumeLayout();
			}
		}

		protected DataRow[] GetSelectedDataRows(SandGrid grid)
		{
			DataRow[] dataRows = new DataRow[grid.SelectedElementCount];
			if (grid.SelectedElementCount > 0)
			{
				for (int ndx = 0; ndx < grid.SelectedElementCount; ndx++)
				{
					BaseGridDataRow dataRow = (BaseGridDataRow)grid.SelectedElements[ndx];
					dataRows[ndx] = dataRow.DataRow;
				}
			}
			return dataRows;
		}

		protected DataRow[] GetDataRowsOfGrid(SandGrid grid)
		{
			List<DataRow> dataRows = new List<DataRow>();
			foreach (BaseGridDataRow dataRow in (grid.Rows))
			{
				dataRows.Add(dataRow.DataRow);
			}
			return dataRows.ToArray();
		}

		protected void PopulateGrid(SandGrid grid, DataTable table, GridDataRowType rowType)
		{
			grid.Rows.Clear();
			int numberOfColumns = grid.Columns.Count;
			if (numberOfColumns != table.Columns.Count)
			{
				throw new InvalidOperationException(SR.NumberOfRowsUneven);
			}
			foreach (DataRow row in table.Rows)
			{
				GridCell[] gridCells = new GridCell[numberOfColumns];
				for (int i = 0; i < numberOfColumns; i++)
				{
					Type dataType = table.Columns[i].DataType;
					if (grid.Columns[i].Tag != null)
					{
						// column has a lookup
						gridCells[i] = new GridCell();
					}
					else if (dataType == typeof(Decimal))
					{
						gridCells[i] = new GridDecimalCell();
					}
					else if (dataType == typeof(Int64))
					{
						gridCells[i] = new GridInt64Cell();
					}
					else if (dataType == typeof(Int32))
					{
						gridCells[i] = new GridIntegerCell();
					}
					else if (dataType == typeof(Int16))
					{
						gridCells[i] = new GridIntegerCell();
					}
					else if (dataType == typeof(Byte))
					{
						gridCells[i] = new GridIntegerCell();
					}
					else if (dataType == typeof(double))
					{
						gridCells[i] = new GridDoubleCell();
					}
					else if (dataType == typeof(DateTime))
					{
						gridCells[i] = new GridDateTimeCell();
					}
					else
					{
						gridCells[i] = new GridCell();
					}
				}
				switch (rowType)
				{
					case GridDataRowType.Stack:
						grid.Rows.Add(new StackGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Envelope:
						grid.Rows.Add(new EnvelopeGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Job:
						grid.Rows.Add(new JobGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Process:
						grid.Rows.Add(new ProcessGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Correspondence:
						grid.Rows.Add(new CorrespondenceGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Communication:
						grid.Rows.Add(new CommunicationGridDataRow(row, gridCells));
						break;
					case GridDataRowType.Request:
						grid.Rows.Add(new RequestGridDataRow(row, gridCells));
						break;
					case GridDataRowType.RequestSummary:
						grid.Rows.Add(new RequestSummaryGridDataRow(row, gridCells));
						break;
					default:
						break;
				}
				// Fill in the values
				for (int i = 0; i < numberOfColumns; i++)
				{
					if (row[i].GetType() != typeof(DBNull))
					{
						GridColumn gridColumn = grid.Columns[i];
						if (gridColumn.Tag != null)
						{
							// Column has lookup
							String displayValue = ((OdinLookupTable)gridColumn.Tag).GetDisplayValue(gridColumn.DataPropertyName, row[i].ToString());
							gridCells[i].SetValue(displayValue);
						}
						else if (gridCells[i].GetType() == typeof(GridIntegerCell))
						{
							gridCells[i].SetValue(Convert.ToInt32(row[i]));
						}
						else
						{
							gridCells[i].SetValue(row[i]);
						}
					}
				}
			}
		}

		#region Init Methods
		/// <summary>
		/// Fill the user interface components
		/// </summary>
		public virtual void InitializeView()
		{
			EnableControls(true);
			// Clear values and constraints set by other Odin Views
			ModuleInit.ConditionOptions.Items.Clear();

			if (DataProviderDefinition != null)
			{
				List<GalleryButton> items = new List<GalleryButton>();
				foreach (IxleRenDesignTimeObject dto in DataProviderDefinition.ObjectDictionary)
				{
					// add condition children to ribbonbar dropdown
					if (dto.RepositoryItem.ObjectType == IxleRenObjectType.SQLCondition)
					{
						string localizedTitle = StrUtil.GetLocalizedString(dto.RepositoryItem.GetAttribute<string>("title"));
						if (string.IsNullOrEmpty(localizedTitle))
						{
							localizedTitle = dto.ToString();
						}
						GalleryButton galleryButton = new GalleryButton(localizedTitle);
						galleryButton.ToolTip = new SuperToolTip(localizedTitle, ReadDescription(dto), null, false);
						galleryButton.MinimumSize = new Size(ModuleInit.ConditionOptions.DisplaySize.Width, 18);
						galleryButton.Stretch = true;
						galleryButton.Tag = dto;
						items.Add(galleryButton);
					}
				}
				fConditionItems = items.ToArray();
				ModuleInit.ConditionOptions.Items.AddRange(fConditionItems);

				if (ModuleInit.ConditionOptions.Items.Count == 0)
				{
					throw new InvalidOperationException(SR.SelectElementHasNoCondition(DataProviderDefinition.RootObject.ObjectName));
				}
				CurrentConditionName = ModuleInit.ConditionOptions.Items[0].Text;
				ModuleInit.ConditionOptions.SelectedItem = (GalleryButton)ModuleInit.ConditionOptions.Items[0];
			}
		}

		private string ReadDescription(IxleRenDesignTimeObject dto)
		{
			string description;
			if (!dto.RepositoryItem.TryGetAttribute("description", out description))
			{
				return string.Empty;
			}
			return StrUtil.GetLocalizedString(description);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractOdinView));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "AbstractOdinView";
			this.ResumeLayout(false);
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// This method is called when selecting another condition but before the condition parameters have been specified
		/// It will reset any data, grid, ... modified by any previously selected condition
		/// </summary>
		protected virtual void ConditionChanged()
		{
			fCurrentPage = 1;
		}

		/// <summary>
		/// Finds the IxleRenDesignTimeObject that is of type SQL_COLUMNS
		/// </summary>
		/// <param name="dataProviderDefinition"></param>
		/// <returns></returns>
		public IxleRenDesignTimeObject GetSqlColumns(IxleRenDesignTimeHostObject dataProviderDefinition)
		{
			foreach (IxleRenDesignTimeObject dto in dataProviderDefinition.ObjectDictionary)
			{
				if (dto.RepositoryItem.ObjectType == IxleRenObjectType.SQLColumns)
				{
					return dto;
				}
			}
			throw new InvalidOperationException(SR.ErrorSQLColumns);
		}

		/// <summary>
		/// Returns the IxleRenDesignTimeObject that has been selected in the ribbonbar
		/// </summary>
		protected virtual IxleRenDesignTimeObject SelectedCondition
		{
			get {
				IxleRenDesignTimeObject dto = null;
				if (ModuleInit.ConditionOptions.SelectedItem != null) {
					dto = (IxleRenDesignTimeObject)ModuleInit.ConditionOptions.SelectedItem.Tag;
				}
				return dto;
			}
		}

		/// <summary>
		/// Returns all parameter name/value pairs, of the condition selected in the ribbonbar, as indicated by the user in the current session
		/// </summary>
		protected virtual Dictionary<string, string> RequestParameters
		{
			get { return fRequestParameters; }
		}

		/// <summary>
		/// Returns the ModuleInit object of this view
		/// </summary>
		protected OdinViewModuleInit ModuleInit
		{
			get { return (OdinViewModuleInit)base.Controller.DocumentWorkItem.ModuleInit; }
		}

		/// <summary>
		/// Returns the Workitem associated with this view
		/// </summary>
		protected AbstractOdinBaseWorkItem OdinBaseWorkItem
		{
			get { return (AbstractOdinBaseWorkItem)base.Controller.DocumentWorkItem; }
		}

		protected void EnableControls(bool hasCondition)
		{
			if (SelectedCondition == null & hasCondition)
			{
				ModuleInit.UpdateViewButton.Enabled = false;
				ModuleInit.GotoPrevButton.Enabled = false;
				ModuleInit.GotoNextButton.Enabled = false;
				ModuleInit.DisplayInfoButton.Enabled = false;
				ModuleInit.ConditionOptions.Enabled = false;
				return;
			}
			ModuleInit.UpdateViewButton.Enabled = true;
			ModuleInit.DisplayInfoButton.Enabled = true;
			ModuleInit.ConditionOptions.Enabled = true;
			IxleRenDesignTimeObject dto = SelectedCondition;
			if (dto != null  && dto.ChildCount > 0)
			{
				// Only enable aspects of condition selection dialog in case the chosen condition has any parameters
				ModuleInit.ChangeConditions.Enabled = true;
			}
			else
			{
				ModuleInit.ChangeConditions.Enabled = false;
			}
			if (fCurrentPage == 1)
			{
				ModuleInit.GotoPrevButton.Enabled = false;
			}
			else
			{
				ModuleInit.GotoPrevButton.Enabled = true;
			}
			ModuleInit.GotoNextButton.Enabled = fDataFoundForCurrentPage && (!IsLastPage);
		}

		#endregion

		#region Paging
		public virtual void GotoNextPage()
		{
			fCurrentPage++;
		}

		public virtual void GotoPreviousPage()
		{
			fCurrentPage--;
		}
		#endregion

		#region Public Methods
		public virtual void UpdatePage()
		{
		}

		public virtual void DisplayInfo()
		{
			using (ViewInfoDialog viewInfoDialog = new ViewInfoDialog())
			{
				List<GenericPair<string, string>> info = GetViewInfo();
				if (info.Count > 0)
				{
					viewInfoDialog.Populate(info);
					viewInfoDialog.ShowDialog();
				}
				else
				{
					MessageBox.Show(SR.NoViewInformationAvailable, SR.OdinViewTitle);
				}
			}
		}

		/// <summary>
		/// Allows Odin View descendant to show its manual variables dialog, if any
		/// </summary>
		public virtual void ShowConditionDialog()
		{
			ConditionOptionsChanged();
		}

		public List<GenericPair<string, string>> FillInfo(DataRequestInfo dataRequestInfo, string select, string condition)
		{
			List<GenericPair<string, string>> resultList = new List<GenericPair<string, string>>();
			resultList.Add(new GenericPair<string, string>(SR.InfoDataProviderDefinition, select));
			resultList.Add(new GenericPair<string, string>(SR.InfoConditionName, condition));
			resultList.Add(new GenericPair<string, string>(SR.InfoColumns, dataRequestInfo.Columns));
			resultList.Add(new GenericPair<string, string>(SR.InfoTable, dataRequestInfo.Tables));
			resultList.Add(new GenericPair<string, string>(SR.InfoConditionWhere, dataRequestInfo.Condition));
			foreach (StatementParameter sParam in dataRequestInfo.StatementParameters)
			{
				resultList.Add(new GenericPair<string, string>(SR.InfoStatementParam(sParam.Number), sParam.Value.ToString()));
			}
			resultList.Add(new GenericPair<string, string>(SR.InfoConditionGroupBy, dataRequestInfo.Group));
			resultList.Add(new GenericPair<string, string>(SR.InfoConditionOrderBy, dataRequestInfo.Order));
			//synthesic field for paging for informational purpose
			resultList.Add(new GenericPair<string, string>(SR.InfoRowsPerPage, dataRequestInfo.RowsPerPage.ToString(CultureInfo.CurrentCulture)));
			resultList.Add(new GenericPair<string, string>(SR.InfoDBAlias, dataRequestInfo.DatabaseAliasReference.ItemLabel));
			return resultList;
		}

		/// <summary>
		/// Called when a document of this view type becomes active (in multi-document views).
		/// Relevant for Odin, e.g. because the app might have changed the current database alias.
		/// </summary>
		public virtual void Activated()
		{
			// Refill the Condition Combo Box.
			ModuleInit.ConditionOptions.Items.Clear();
			if (fConditionItems != null)
			{
				ModuleInit.ConditionOptions.Items.AddRange(fConditionItems);
				GalleryButton selectedButton = null;
				foreach (GalleryButton button in ModuleInit.ConditionOptions.Items)
				{
					if (string.Compare(CurrentConditionName, button.Text) == 0)
					{
						selectedButton = button;
						break;
					}
				}
				if (selectedButton == null)
				{
					throw new InvalidOperationException(SR.ErrorConditionItemNotFound);
				}
				SetSelectedCondition(CurrentConditionName);
			}
			EnableControls(true);
		}

		private void SetSelectedCondition(string conditionName)
		{
			bool foundItem = false;
			foreach (GalleryButton button in ModuleInit.ConditionOptions.Items)
			{
				if (string.Compare(conditionName, button.Text) == 0)
				{
					ModuleInit.ConditionOptions.SelectedItem = button;
					foundItem = true;
					break;
				}
			}
			if (!foundItem)
			{
				throw new InvalidOperationException(SR.ErrorConditionItemNotFound);
			}
		}
		#endregion

		protected virtual List<GenericPair<string, string>> GetViewInfo()
		{
			return new List<GenericPair<string, string>>();
		}
		
		/// <summary>
		/// Possibly shows a dialog to request condition parameters. Then either updates the grid or resets the previously selected condition in the combo box
		/// </summary>
		public void ConditionOptionsChanged()
		{
			if (fConditionOptionDialogWasCanceled)
			{
				return;
			}
			DialogResult result = DialogResult.None;
			IxleRenDesignTimeObject dto = SelectedCondition;
			if (dto != null) {
				string inputEnabled = StrUtil.BooleanToStr(true);
				if (dto.ChildCount > 0)
				{
					if ((string.Compare(ModuleInit.ConditionOptions.SelectedItem.Text, CurrentConditionName) != 0) || (fManVarItems == null))
					{
						// Condition must be initialized...
						fSilentVariables = new List<ManualVariableItem>();
						fManVarItems = new DocumentDataItem();
						string localizedTitle2 = StrUtil.GetLocalizedString(dto.RepositoryItem.GetAttribute<string>("title"));
						if (string.IsNullOrEmpty(localizedTitle2))
						{
							localizedTitle2 = StrUtil.GetLocalizedString(dto.RepositoryItem.GetAttribute<string>("objectname"));
						}
						fManVarItems.Name = localizedTitle2;
						fManVarItems.Title = localizedTitle2;
						fManVarItems.Reference = "Ref";
						foreach (IxleRenDesignTimeObject child in ((IxleRenAbstractObject)dto).Children)
						{
							// Turn each condition parameter into a ManualVariable List Item
							ManualVariableItem man_var = new ManualVariableItem();
							man_var.Name = child.RepositoryItem.GetAttribute<string>("objectname");
							man_var.Title =  StrUtil.GetLocalizedString(child.RepositoryItem.GetAttribute<string>("title"));
							man_var.Reference = man_var.Name;
							man_var.InputEnabled = inputEnabled;
							man_var.InputRequired = inputEnabled;
							RepositoryReference valueHelp;
							if (child.RepositoryItem.TryGetAttribute<RepositoryReference>("valuehelp", out valueHelp))
							{
								man_var.VhId = valueHelp.ItemOId;
								man_var.VhSystem = OdinBaseWorkItem.OdinViewSystemOId;
							}
							string defaultValue;
							if (!child.RepositoryItem.TryGetAttribute<string>("defaultvalue", out defaultValue))
							{
								defaultValue = string.Empty;
							}
							man_var.Value = defaultValue;
							bool prompt;
							if (!child.RepositoryItem.TryGetAttribute<bool>("prompt", out prompt))
							{
								prompt = true;
							}
							// not all parameters need to be prompted; use given default value for those but resolve any keywords used
							if (prompt)
							{
								fManVarItems.AddManualVariable(man_var);
							}
							else
							{
								man_var.Value = CalvetroSecurityStatics.ResolveKeyword(defaultValue);
								fSilentVariables.Add(man_var);
							}
						}
					}
					if (fManVarItems.ManualVariableList.Count > 0)
					{
						// Show Manual Variables Editor
						using (ManualVariablesEditor man_var_editor = new ManualVariablesEditor(base.Controller.DocumentWorkItem))
						{
							man_var_editor.SetDocumentDataItem(fManVarItems);
							result = man_var_editor.ShowModal(SR.ConditionParameterDialogTitle);
						}
					}
					else
					{
						result = DialogResult.OK;
					}
					if (result == DialogResult.OK)
					{
						RequestParameters.Clear();

						foreach (IxleRenDesignTimeObject child in ((IxleRenAbstractObject)dto).Children)
						{
							string paramName = child.RepositoryItem.GetAttribute<string>("objectname");
							ManualVariableItem item = fManVarItems.ManualVariableList.Find(
								delegate(ManualVariableItem queryItem)
								{
									if (queryItem.Name.CompareTo(paramName) == 0) {
										return true;
									}
									return false;
								});
							if (item == null)
							{
								item = fSilentVariables.Find(
									delegate(ManualVariableItem queryItem)
									{
										if (queryItem.Name.CompareTo(paramName) == 0) {
											return true;
										}
										return false;
									});
							}
							if (item != null)
							{
								string paramValue;
								if (item.DateTimeValue.HasValue)
								{
									paramValue = item.DateTimeValue.Value.ToString("G", CultureInfo.CurrentCulture);
								}
								else
								{
									paramValue = item.Value;
								}
								RequestParameters.Add(paramName, paramValue);
							}
						}
					}
				}
				else
				{
					ModuleInit.ChangeConditions.Enabled = false;
					RequestParameters.Clear();
					result = DialogResult.OK;
				}
			}
			if (result == DialogResult.OK)
			{
				CurrentConditionName = ModuleInit.ConditionOptions.SelectedItem.Text;
				// Call descendant view
				ConditionChanged();
				UpdatePage();
				EnableControls(true);
			}
			else
			{
				if (dto != null && string.Compare(ModuleInit.ConditionOptions.SelectedItem.Text, CurrentConditionName) != 0)
				{
					fManVarItems = null;
				}
				fConditionOptionDialogWasCanceled = true;
				try
				{
					SetSelectedCondition(CurrentConditionName);
				}
				finally
				{
					fConditionOptionDialogWasCanceled = false;
				}
			}
		}
		#endregion
	}
}
