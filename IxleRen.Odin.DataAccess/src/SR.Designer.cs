using System;
using System.Text;
using System.Resources;
using System.Globalization;

namespace IxleRen.Odin.DataAccess {
	internal class SR {

		private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));
		private static CultureInfo _culture = null;

		internal class Keys {

			internal const String ErrorSqlSelectMissing = "ErrorSqlSelectMissing";
			internal const String LogCaughtExection = "LogCaughtExection";
			internal const String ParameterIsNullOrEmpty = "ParameterIsNullOrEmpty";
			internal const String RegisteredCorrespondence = "RegisteredCorrespondence";
			internal const String ResubmittedBy = "ResubmittedBy";
			internal const String RowToTable = "RowToTable";
			internal const String SetToErrorBy = "SetToErrorBy";
			internal const String UndefinedParams = "UndefinedParams";
			internal const String UnsupportedDBType = "UnsupportedDBType";

			internal static CultureInfo Culture {
				get { return _culture; }
				set { _culture = value; }
			}

			internal static string GetString(string key) {
				return resourceManager.GetString(key, _culture);
			}

			internal static string GetString(string key, object[] args) {
				return String.Format(resourceManager.GetString(key, _culture), args);
			}
		}

		internal static CultureInfo Culture {
			get { return Keys.Culture; }
			set { Keys.Culture = value; }
		}

		internal static string RowToTable {
			get { return Keys.GetString(Keys.RowToTable); }
		}

		internal static string UndefinedParams {
			get { return Keys.GetString(Keys.UndefinedParams); }
		}

		internal static string ErrorSqlSelectMissing(string sql) {
			return Keys.GetString(Keys.ErrorSqlSelectMissing, new object[] { sql });
		}

		internal static string LogCaughtExection(string methodName, string exMessage, string exStackTrace) {
			return Keys.GetString(Keys.LogCaughtExection, new object[] { methodName, exMessage, exStackTrace });
		}

		internal static string ParameterIsNullOrEmpty(string paramName) {
			return Keys.GetString(Keys.ParameterIsNullOrEmpty, new object[] { paramName });
		}

		internal static string RegisteredCorrespondence(long Id) {
			return Keys.GetString(Keys.RegisteredCorrespondence, new object[] { Id });
		}

		internal static string ResubmittedBy(string user) {
			return Keys.GetString(Keys.ResubmittedBy, new object[] { user });
		}

		internal static string SetToErrorBy(string user) {
			return Keys.GetString(Keys.SetToErrorBy, new object[] { user });
		}

		internal static string UnsupportedDBType(string typeName) {
			return Keys.GetString(Keys.UnsupportedDBType, new object[] { typeName });
		}
	}
}
