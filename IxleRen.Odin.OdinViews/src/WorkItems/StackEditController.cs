namespace IxleRen.Odin.OdinViews.WorkItems {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using IxleRen.Common.DataAccess;
	using Divelements.SandGrid;
	using IxleRen.Common.Resources;
	using IxleRen.Common.Types;
	using IxleRen.Common.Forms;

	/// <summary>
	/// These methods wrap the stack edit work item and report failures as messages instead of
	/// exceptions.
	/// </summary>
	public class StackEditController : AbstractController {

		/// <summary>
		/// Sets the stack priority.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		/// <param name="priority">The priority.</param>
		public String SetStackPriority(String stackId, Int32 priority) {
			try {
				this.StackEditWorkItem.StackSetPriority(stackId, priority);
				// An empty string means success. Any other value is the text of the exception that
				// was raised.
				return String.Empty;
			} catch (Exception ex) {
				return ex.Message;
			}
		}

		/// <summary>
		/// Sets the stack hold time.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		/// <param name="holdtime">The holdtime.</param>
		public String SetStackHoldTime(String stackId, Int32 holdtime) {
			try {
				this.StackEditWorkItem.StackSetHoldTime(stackId, holdtime);
				return String.Empty;
			} catch (Exception ex) {
				return ex.Message;
			}
		}

		/// <summary>
		/// Unlocks the stack.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		public String UnlockStack(String stackId) {
			try {
				this.StackEditWorkItem.StackUnlock(stackId);
				return String.Empty;
			} catch (Exception ex) {
				return ex.Message;
			}
		}

		/// <summary>
		/// Gets the stack object SQL value.
		/// </summary>
		/// <param name="lookupTableName">Name of the lookup table.</param>
		/// <param name="key">The key.</param>
		public String GetStackObjectSqlValue(String lookupTableName, String key) {
			// The system id is taken from the view work item, and the next two arguments are
			// passed as empty strings.
			return RepositoryService.GetLookupValue(this.OdinViewWorkItem.OdinViewSystemOId, String.Empty,
				String.Empty, lookupTableName, key);
		}

		/// <summary>
		/// Sets the state of the job.
		/// </summary>
		/// <param name="jobState">State of the job.</param>
		/// <param name="rows">The rows.</param>
		public Dictionary<DataRow, String> SetJobState(OdinJobState jobState, DataRow[] rows) {
			// The dictionary maps each row that failed to its error message. When every row
			// succeeds it is empty, not null.
			Dictionary<DataRow, String> ReturnValue = new Dictionary<DataRow, String>();
			using (CommonCursor.WaitCursor) {
				foreach (DataRow Row in rows) {
					try {
						// A failure on one row does not stop the rows after it.
						this.StackEditWorkItem.SetJobState(jobState, Row);
					} catch (Exception ex) {
						ReturnValue.Add(Row, ex.Message);
					}
				}
			}
			return ReturnValue;
		}

		/// <summary>
		/// Sets the job printer.
		/// </summary>
		/// <param name="printerName">Name of the printer.</param>
		/// <param name="printerOId">The printer O id.</param>
		/// <param name="printerType">Type of the printer.</param>
		/// <param name="rows">The rows.</param>
		public Dictionary<DataRow, String> SetJobPrinter(String printerName, String printerOId, OdinPrinterType printerType, DataRow[] rows) {
			Dictionary<DataRow, String> ReturnValue = new Dictionary<DataRow, String>();
			using (CommonCursor.WaitCursor) {
				foreach (DataRow Row in rows) {
					try {
						// The literal true is passed through on every call, so it is the same for
						// each row.
						this.StackEditWorkItem.SetJobPrinter(printerName, printerOId, printerType, true, Row);
					} catch (Exception ex) {
						ReturnValue.Add(Row, ex.Message);
					}
				}
			}
			return ReturnValue;
		}

		/// <summary>
		/// Removes the envelope from stack.
		/// </summary>
		/// <param name="rows">The rows.</param>
		public Dictionary<DataRow, String> RemoveEnvelopeFromStack(DataRow[] rows) {
			Dictionary<DataRow, String> ReturnValue = new Dictionary<DataRow, String>();
			using (CommonCursor.WaitCursor) {
				// Rows are processed from last to first. This keeps the remaining array entries
				// valid if a removal changes the row collection they belong to.
				for (Int32 Counter = rows.Length - 1; Counter >= 0; Counter--) {
					try {
						this.StackEditWorkItem.RemoveEnvelopeFromStack(rows[Counter]);
					} catch (Exception ex) {
						// The failed row is keyed as the same DataRow instance. Adding the same
						// row twice would throw.
						ReturnValue.Add(rows[Counter], ex.Message);
					}
				}
			}
			return ReturnValue;
		}

		/// <summary>
		/// Removes the job from envelope.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		/// <param name="envelopeId">The envelope id.</param>
		/// <param name="rows">The rows.</param>
		public Dictionary<DataRow, String> RemoveJobFromEnvelopeStack(String stackId, String envelopeId, DataRow[] rows) {
			Dictionary<DataRow, String> ReturnValue = new Dictionary<DataRow, String>();
			using (CommonCursor.WaitCursor) {
				// The loop runs in reverse order for the same reason as RemoveEnvelopeFromStack.
				for (Int32 Counter = rows.Length - 1; Counter >= 0; Counter--) {
					try {
						this.StackEditWorkItem.RemoveJob(stackId, envelopeId, rows[Counter]);
					} catch (Exception ex) {
						ReturnValue.Add(rows[Counter], ex.Message);
					}
				}
			}
			return ReturnValue;
		}

		/// <summary>
		/// Gets the stack edit work item.
		/// </summary>
		/// <value>
		/// The stack edit work item.
		/// </value>
		public StackEditViewWorkItem StackEditWorkItem {
			get {
				// This cast throws if the document work item is not a StackEditViewWorkItem.
				return (StackEditViewWorkItem)this.DocumentWorkItem;
			}
		}

		/// <summary>
		/// Gets the OdinViewWorkItem.
		/// </summary>
		public override IOdinViewWorkItem OdinViewWorkItem {
			get {
				return this.StackEditWorkItem;
			}
		}
	}

	/// <summary>
	/// Carries a stack id and an edit flag. Both can be changed after the object is constructed.
	/// </summary>
	public class StackEditEventArgs {
		#region members
		/// <summary>
		/// The f stack id
		/// </summary>
		private String fStackId;

		/// <summary>
		/// The f edit
		/// </summary>
		private Boolean fEdit;
		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StackEditEventArgs"/> class.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		/// <param name="edit">if set to <c>true</c> [edit].</param>
		public StackEditEventArgs(String stackId, Boolean edit) {
			this.fStackId = stackId;
			this.fEdit = edit;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="StackEditEventArgs"/> is edit.
		/// </summary>
		/// <value>
		///   <c>true</c> if edit; otherwise, <c>false</c>.
		/// </value>
		public Boolean Edit {
			get {
				return this.fEdit;
			}
			set {
				this.fEdit = value;
			}
		}

		/// <summary>
		/// Gets or sets the stack id.
		/// </summary>
		/// <value>
		/// The stack id.
		/// </value>
		public String StackId {
			get {
				return this.fStackId;
			}
			set {
				this.fStackId = value;
			}
		}

		#endregion
	}

}
