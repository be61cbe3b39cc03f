/*
 * Keeps the views' user-scoped settings through ApplicationSettingsBase: one string of saved view
 * layouts, plus a position and a size for each of several dialogs. Each property reads and writes
 * the settings indexer under a key equal to its own name, and each value is stored per user.
 */
using System.Configuration;
using System.Drawing;

namespace IxleRen.Odin.OdinViews.Properties
{
    /// <summary>
    /// The user's settings of the views: the saved view layouts and the dialogs' positions and sizes
    /// (an empty size or position means the dialog's default).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One synchronized instance serves the whole application, so reads and writes from several
        /// threads go through the same store.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Each key string must equal its property's name, because ApplicationSettingsBase finds a
        /// setting by the name of its property; renaming a property also moves where its value is
        /// saved, so a value stored under the old name is no longer read.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OdinViewUserSetting
        {
            get { return (string)this["OdinViewUserSetting"]; }
            set { this["OdinViewUserSetting"] = value; }
        }

        /// <summary>
        /// The Point and Size type converters parse "0, 0" into an empty point or size, which
        /// stands for the dialog's default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point ViewGridColumnDialogFormPosition
        {
            get { return (Point)this["ViewGridColumnDialogFormPosition"]; }
            set { this["ViewGridColumnDialogFormPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size ViewGridColumnDialogFormSize
        {
            get { return (Size)this["ViewGridColumnDialogFormSize"]; }
            set { this["ViewGridColumnDialogFormSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point ViewGridSortColumnsDialogFormPosition
        {
            get { return (Point)this["ViewGridSortColumnsDialogFormPosition"]; }
            set { this["ViewGridSortColumnsDialogFormPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size ViewGridSortColumnsDialgFormSize
        {
            get { return (Size)this["ViewGridSortColumnsDialgFormSize"]; }
            set { this["ViewGridSortColumnsDialgFormSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point ViewInfoDialogFormPosition
        {
            get { return (Point)this["ViewInfoDialogFormPosition"]; }
            set { this["ViewInfoDialogFormPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size ViewInfoDialogFormFormSize
        {
            get { return (Size)this["ViewInfoDialogFormFormSize"]; }
            set { this["ViewInfoDialogFormFormSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point ViewStreamInfoDialogFormPosition
        {
            get { return (Point)this["ViewStreamInfoDialogFormPosition"]; }
            set { this["ViewStreamInfoDialogFormPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size ViewStreamInfoDialogFormSize
        {
            get { return (Size)this["ViewStreamInfoDialogFormSize"]; }
            set { this["ViewStreamInfoDialogFormSize"] = value; }
        }
    }
}
