/*
 * Keeps named grid layouts for the user as XML in application settings. Load returns an empty
 * configuration when nothing is stored, StoreView updates a view in memory, and only Save writes
 * settings back.
 */
using System;
using System.Collections.Generic;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.Properties;
using IxleRen.Odin.Types;
using System.Xml.Serialization;
using Divelements.SandGrid;

namespace IxleRen.Odin.OdinViews {
	[XmlRootAttribute("odinviewuserconfig")]
	public class OdinViewUserConfiguration : OdinViewConfiguration {

		public static OdinViewUserConfiguration Load() {
			var str = Settings.Default.OdinViewUserSetting;
			return string.IsNullOrEmpty(str)
				? new OdinViewUserConfiguration()
				: XmlSerializerUtils.DeserializeFromString<OdinViewUserConfiguration>(str);
		}

		public void Save() {
			var odinViewUserSettingsAsString = XmlSerializerUtils.SerializeToString(this);
			Settings.Default.OdinViewUserSetting = odinViewUserSettingsAsString;
			Settings.Default.Save();
		}

		public void StoreView(string viewName, SandGrid grid) {
			// create & store a view
			var odinView = this.GetView(viewName);
			// A view with the same name is reused, so its fields are replaced rather than
			// duplicated.
			if (odinView == null) {
				odinView = new OdinView();
				odinView.Name = viewName;
				this.Views.Add(odinView);
			}

			var fieldArray = new OdinViewField[grid.Columns.Count];
			foreach (GridColumn gridColumn in grid.Columns) {
				// store column info
				var column = new OdinViewField();
				column.Name = gridColumn.DataPropertyName.ToUpper();
				column.IsColumnVisible = gridColumn.Visible;
				// Spring-sized columns are stored as -1 instead of a pixel width.
				column.ColumnSize = (gridColumn.AutoSize == ColumnAutoSizeMode.Spring ? -1 : gridColumn.Width);
				// Indexing by DisplayIndex puts fields in on-screen order, not collection order.
				fieldArray[gridColumn.DisplayIndex] = column;
			}

			odinView.Fields = new List<OdinViewField>(fieldArray);
		}
	}
}
