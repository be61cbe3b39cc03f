namespace FormEditorGUI.Properties {
    /// <summary>
    ///   A strongly-typed resource class over Resources.resx, for looking up localized strings.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FormEditorGUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string BOOLEAN_NO {
            get { return ResourceManager.GetString("BOOLEAN_NO", resourceCulture); }
        }

        internal static string BOOLEAN_YES {
            get { return ResourceManager.GetString("BOOLEAN_YES", resourceCulture); }
        }

        internal static string BUTTON_Cancel {
            get { return ResourceManager.GetString("BUTTON_Cancel", resourceCulture); }
        }

        internal static string BUTTON_OK {
            get { return ResourceManager.GetString("BUTTON_OK", resourceCulture); }
        }

        internal static string DIALOG_answer_field_label {
            get { return ResourceManager.GetString("DIALOG_answer_field_label", resourceCulture); }
        }

        internal static string DIALOG_answer_field_title {
            get { return ResourceManager.GetString("DIALOG_answer_field_title", resourceCulture); }
        }

        internal static string DIALOG_answers_label {
            get { return ResourceManager.GetString("DIALOG_answers_label", resourceCulture); }
        }

        internal static string DIALOG_condition_field {
            get { return ResourceManager.GetString("DIALOG_condition_field", resourceCulture); }
        }

        internal static string DIALOG_condition_operator {
            get { return ResourceManager.GetString("DIALOG_condition_operator", resourceCulture); }
        }

        internal static string DIALOG_condition_other_field {
            get { return ResourceManager.GetString("DIALOG_condition_other_field", resourceCulture); }
        }

        internal static string DIALOG_condition_question {
            get { return ResourceManager.GetString("DIALOG_condition_question", resourceCulture); }
        }

        internal static string DIALOG_condition_type {
            get { return ResourceManager.GetString("DIALOG_condition_type", resourceCulture); }
        }

        internal static string DIALOG_condition_value {
            get { return ResourceManager.GetString("DIALOG_condition_value", resourceCulture); }
        }

        internal static string DIALOG_form_title {
            get { return ResourceManager.GetString("DIALOG_form_title", resourceCulture); }
        }

        internal static string DIALOG_group_title {
            get { return ResourceManager.GetString("DIALOG_group_title", resourceCulture); }
        }

        internal static string DIALOG_insert_field_label {
            get { return ResourceManager.GetString("DIALOG_insert_field_label", resourceCulture); }
        }

        internal static string DIALOG_insert_field_title {
            get { return ResourceManager.GetString("DIALOG_insert_field_title", resourceCulture); }
        }

        internal static string DIALOG_question_label {
            get { return ResourceManager.GetString("DIALOG_question_label", resourceCulture); }
        }

        internal static string DIALOG_question_title {
            get { return ResourceManager.GetString("DIALOG_question_title", resourceCulture); }
        }

        internal static string DIALOG_show_condition_title {
            get { return ResourceManager.GetString("DIALOG_show_condition_title", resourceCulture); }
        }

        internal static string DIALOG_text_label {
            get { return ResourceManager.GetString("DIALOG_text_label", resourceCulture); }
        }

        internal static string DIALOG_text_title {
            get { return ResourceManager.GetString("DIALOG_text_title", resourceCulture); }
        }

        internal static string DIALOG_title_label {
            get { return ResourceManager.GetString("DIALOG_title_label", resourceCulture); }
        }

        internal static string DIALOG_toggle_condition_title {
            get { return ResourceManager.GetString("DIALOG_toggle_condition_title", resourceCulture); }
        }

        internal static string ERR_QUESTIONDIALOG_loading_question {
            get { return ResourceManager.GetString("ERR_QUESTIONDIALOG_loading_question", resourceCulture); }
        }

        internal static string ErrorTxt {
            get { return ResourceManager.GetString("ErrorTxt", resourceCulture); }
        }

        internal static string GRP_OP_DATE_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_DATE_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_DATE_GREATER {
            get { return ResourceManager.GetString("GRP_OP_DATE_GREATER", resourceCulture); }
        }

        internal static string GRP_OP_DATE_GREATER_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_DATE_GREATER_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_DATE_LESS {
            get { return ResourceManager.GetString("GRP_OP_DATE_LESS", resourceCulture); }
        }

        internal static string GRP_OP_DATE_LESS_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_DATE_LESS_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_DATE_NOT_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_DATE_NOT_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_NUM_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_NUM_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_NUM_GREATER {
            get { return ResourceManager.GetString("GRP_OP_NUM_GREATER", resourceCulture); }
        }

        internal static string GRP_OP_NUM_GREATER_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_NUM_GREATER_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_NUM_LESS {
            get { return ResourceManager.GetString("GRP_OP_NUM_LESS", resourceCulture); }
        }

        internal static string GRP_OP_NUM_LESS_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_NUM_LESS_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_NUM_NOT_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_NUM_NOT_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TIME_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TIME_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TIME_GREATER {
            get { return ResourceManager.GetString("GRP_OP_TIME_GREATER", resourceCulture); }
        }

        internal static string GRP_OP_TIME_GREATER_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TIME_GREATER_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TIME_LESS {
            get { return ResourceManager.GetString("GRP_OP_TIME_LESS", resourceCulture); }
        }

        internal static string GRP_OP_TIME_LESS_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TIME_LESS_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TIME_NOT_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TIME_NOT_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TXT_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TXT_EQUAL", resourceCulture); }
        }

        internal static string GRP_OP_TXT_NOT_EQUAL {
            get { return ResourceManager.GetString("GRP_OP_TXT_NOT_EQUAL", resourceCulture); }
        }

        internal static string GRP_TOGGLE_CONTAINS {
            get { return ResourceManager.GetString("GRP_TOGGLE_CONTAINS", resourceCulture); }
        }

        internal static string GRP_TOGGLE_EQUAL {
            get { return ResourceManager.GetString("GRP_TOGGLE_EQUAL", resourceCulture); }
        }

        internal static string GRP_TOGGLE_GREATER {
            get { return ResourceManager.GetString("GRP_TOGGLE_GREATER", resourceCulture); }
        }

        internal static string GRP_TOGGLE_GREATER_EQUAL {
            get { return ResourceManager.GetString("GRP_TOGGLE_GREATER_EQUAL", resourceCulture); }
        }

        internal static string GRP_TOGGLE_IN {
            get { return ResourceManager.GetString("GRP_TOGGLE_IN", resourceCulture); }
        }

        internal static string GRP_TOGGLE_LESS {
            get { return ResourceManager.GetString("GRP_TOGGLE_LESS", resourceCulture); }
        }

        internal static string GRP_TOGGLE_LESS_EQUAL {
            get { return ResourceManager.GetString("GRP_TOGGLE_LESS_EQUAL", resourceCulture); }
        }

        internal static string GRP_TOGGLE_NOT_EQUAL {
            get { return ResourceManager.GetString("GRP_TOGGLE_NOT_EQUAL", resourceCulture); }
        }

        internal static string MAINFORM_title {
            get { return ResourceManager.GetString("MAINFORM_title", resourceCulture); }
        }

        internal static string MENU_add_group {
            get { return ResourceManager.GetString("MENU_add_group", resourceCulture); }
        }

        internal static string MENU_add_question {
            get { return ResourceManager.GetString("MENU_add_question", resourceCulture); }
        }

        internal static string MENU_add_text {
            get { return ResourceManager.GetString("MENU_add_text", resourceCulture); }
        }

        internal static string MENU_close {
            get { return ResourceManager.GetString("MENU_close", resourceCulture); }
        }

        internal static string MENU_delete {
            get { return ResourceManager.GetString("MENU_delete", resourceCulture); }
        }

        internal static string MENU_edit {
            get { return ResourceManager.GetString("MENU_edit", resourceCulture); }
        }

        internal static string MENU_element {
            get { return ResourceManager.GetString("MENU_element", resourceCulture); }
        }

        internal static string MENU_form {
            get { return ResourceManager.GetString("MENU_form", resourceCulture); }
        }

        internal static string MENU_move_down {
            get { return ResourceManager.GetString("MENU_move_down", resourceCulture); }
        }

        internal static string MENU_move_up {
            get { return ResourceManager.GetString("MENU_move_up", resourceCulture); }
        }

        internal static string MENU_preview {
            get { return ResourceManager.GetString("MENU_preview", resourceCulture); }
        }

        internal static string MENU_preview_textblock {
            get { return ResourceManager.GetString("MENU_preview_textblock", resourceCulture); }
        }

        internal static string MENU_refresh_textblocks {
            get { return ResourceManager.GetString("MENU_refresh_textblocks", resourceCulture); }
        }

        internal static string MENU_save {
            get { return ResourceManager.GetString("MENU_save", resourceCulture); }
        }

        internal static string MENU_textblocks {
            get { return ResourceManager.GetString("MENU_textblocks", resourceCulture); }
        }

        internal static string MSG_CONDITION_incomplete {
            get { return ResourceManager.GetString("MSG_CONDITION_incomplete", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_answer_required {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_answer_required", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_continue {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_continue", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_id_not_unique {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_id_not_unique", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_one_bound_required {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_one_bound_required", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_question_changed {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_question_changed", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_specify_default_answer_field {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_specify_default_answer_field", resourceCulture); }
        }

        internal static string MSG_QUESTIONDIALOG_value_dialog_caption {
            get { return ResourceManager.GetString("MSG_QUESTIONDIALOG_value_dialog_caption", resourceCulture); }
        }

        internal static string MSG_SMARTFORMDIALOG_double_answer_fields {
            get { return ResourceManager.GetString("MSG_SMARTFORMDIALOG_double_answer_fields", resourceCulture); }
        }

        internal static string MSG_delete_confirm {
            get { return ResourceManager.GetString("MSG_delete_confirm", resourceCulture); }
        }

        internal static string MSG_delete_referenced {
            get { return ResourceManager.GetString("MSG_delete_referenced", resourceCulture); }
        }

        internal static string MSG_preview_failed {
            get { return ResourceManager.GetString("MSG_preview_failed", resourceCulture); }
        }

        internal static string MSG_save_changes {
            get { return ResourceManager.GetString("MSG_save_changes", resourceCulture); }
        }

        internal static string MSG_save_failed {
            get { return ResourceManager.GetString("MSG_save_failed", resourceCulture); }
        }

        internal static string MessageBoxTitle {
            get { return ResourceManager.GetString("MessageBoxTitle", resourceCulture); }
        }

        internal static string NEW_group {
            get { return ResourceManager.GetString("NEW_group", resourceCulture); }
        }

        internal static string NEW_question {
            get { return ResourceManager.GetString("NEW_question", resourceCulture); }
        }

        internal static string NEW_text {
            get { return ResourceManager.GetString("NEW_text", resourceCulture); }
        }

        internal static string PREVIEW_title {
            get { return ResourceManager.GetString("PREVIEW_title", resourceCulture); }
        }

        internal static string Property_value_type_date {
            get { return ResourceManager.GetString("Property_value_type_date", resourceCulture); }
        }

        internal static string Property_value_type_field {
            get { return ResourceManager.GetString("Property_value_type_field", resourceCulture); }
        }

        internal static string Property_value_type_none {
            get { return ResourceManager.GetString("Property_value_type_none", resourceCulture); }
        }

        internal static string Property_value_type_now {
            get { return ResourceManager.GetString("Property_value_type_now", resourceCulture); }
        }

        internal static string Property_value_type_text {
            get { return ResourceManager.GetString("Property_value_type_text", resourceCulture); }
        }

        internal static string Property_value_type_time {
            get { return ResourceManager.GetString("Property_value_type_time", resourceCulture); }
        }

        internal static string Property_value_type_today {
            get { return ResourceManager.GetString("Property_value_type_today", resourceCulture); }
        }

        internal static string QUESTIONTYPE_boolean {
            get { return ResourceManager.GetString("QUESTIONTYPE_boolean", resourceCulture); }
        }

        internal static string QUESTIONTYPE_date {
            get { return ResourceManager.GetString("QUESTIONTYPE_date", resourceCulture); }
        }

        internal static string QUESTIONTYPE_list {
            get { return ResourceManager.GetString("QUESTIONTYPE_list", resourceCulture); }
        }

        internal static string QUESTIONTYPE_number {
            get { return ResourceManager.GetString("QUESTIONTYPE_number", resourceCulture); }
        }

        internal static string QUESTIONTYPE_text {
            get { return ResourceManager.GetString("QUESTIONTYPE_text", resourceCulture); }
        }

        internal static string QUESTIONTYPE_time {
            get { return ResourceManager.GetString("QUESTIONTYPE_time", resourceCulture); }
        }

        internal static string TREEVIEW_form {
            get { return ResourceManager.GetString("TREEVIEW_form", resourceCulture); }
        }

        internal static string TREEVIEW_group {
            get { return ResourceManager.GetString("TREEVIEW_group", resourceCulture); }
        }

        internal static string TREEVIEW_question {
            get { return ResourceManager.GetString("TREEVIEW_question", resourceCulture); }
        }

        internal static string TREEVIEW_text {
            get { return ResourceManager.GetString("TREEVIEW_text", resourceCulture); }
        }
    }
}
