/*
 * A repository-selection dialog gains a group box with two numeric inputs, hold time and priority.
 * InitializeInput must run before showing: when both arguments are -1 it hides the box and shrinks
 * the form, otherwise it shows the box and fills the inputs. HoldTime and Priority then read the
 * chosen values back as integers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxleRen.Common.PropertyEditors;

namespace IxleRen.Odin.OdinViews
{
	public class PrinterSelectDialog : OpenFromRepositoryDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxInput;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownPriority;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDownHoldtime;
		private System.Windows.Forms.Label label3;

		public PrinterSelectDialog()
			: base()
		{
			InitializeComponent();
		}

		internal void InitializeInput(int holdtime, int priority)
		{
			// The box is hidden only when both values are -1.
			if (holdtime == -1 & priority == -1)
			{
				this.groupBoxInput.Visible = false;
				this.Height = 500;
				return;
			}

			this.groupBoxInput.Visible = true;
			this.Height = 543;
            // Hold time must lie in 0..32767 and priority in 0..255, or NumericUpDown throws.
            this.numericUpDownHoldtime.Value = holdtime;
            this.numericUpDownPriority.Value = priority;
		}

		public int HoldTime
		{
			get { return Convert.ToInt32(this.numericUpDownHoldtime.Value); }
		}

		public int Priority
		{
			get { return Convert.ToInt32(this.numericUpDownPriority.Value); }
		}

		#region Vom Windows Form-Designer generierter Code

		#region Windows Form Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterSelectDialog));
			this.groupBoxInput = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDownPriority = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownHoldtime = new System.Windows.Forms.NumericUpDown();
			this.groupBoxInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriority)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHoldtime)).BeginInit();
			this.SuspendLayout();
			this.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.SmallImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("SmallImageList.ImageStream")));
			this.SmallImageList.Images.SetKeyName(0, "Rel_1to1.bmp");
			this.SmallImageList.Images.SetKeyName(1, "Rel_1toN.bmp");
			this.SmallImageList.Images.SetKeyName(2, "right.bmp");
			this.SmallImageList.Images.SetKeyName(3, "id_card.bmp");
			this.SmallImageList.Images.SetKeyName(4, "user1.bmp");
			this.SmallImageList.Images.SetKeyName(5, "scroll.bmp");
			this.SmallImageList.Images.SetKeyName(6, "certificate.bmp");
			this.SmallImageList.Images.SetKeyName(7, "users2.bmp");
			this.SmallImageList.Images.SetKeyName(8, "user1_new.bmp");
			this.SmallImageList.Images.SetKeyName(9, "user1_add.bmp");
			this.SmallImageList.Images.SetKeyName(10, "user1_delete.bmp");
			this.SmallImageList.Images.SetKeyName(11, "user1_remove.bmp");
			this.SmallImageList.Images.SetKeyName(12, "user1_edit.bmp");
			this.SmallImageList.Images.SetKeyName(13, "scroll_new.bmp");
			this.SmallImageList.Images.SetKeyName(14, "scroll_add.bmp");
			this.SmallImageList.Images.SetKeyName(15, "scroll_delete.bmp");
			this.SmallImageList.Images.SetKeyName(16, "scroll_remove.bmp");
			this.SmallImageList.Images.SetKeyName(17, "scroll_edit.bmp");
			this.SmallImageList.Images.SetKeyName(18, "disk_blue.bmp");
			this.SmallImageList.Images.SetKeyName(19, "disks.bmp");
			this.SmallImageList.Images.SetKeyName(20, "undo.bmp");
			this.SmallImageList.Images.SetKeyName(21, "lock.bmp");
			this.SmallImageList.Images.SetKeyName(22, "lock_open.bmp");
			this.SmallImageList.Images.SetKeyName(23, "unknown.bmp");
			this.SmallImageList.Images.SetKeyName(24, "folder.bmp");
			this.SmallImageList.Images.SetKeyName(25, "folder_closed.bmp");
			this.SmallImageList.Images.SetKeyName(26, "block.bmp");
			this.SmallImageList.Images.SetKeyName(27, "condition.bmp");
			this.SmallImageList.Images.SetKeyName(28, "dataobject.bmp");
			this.SmallImageList.Images.SetKeyName(29, "dataobject_DeActive.bmp");
			this.SmallImageList.Images.SetKeyName(30, "dokuvo.bmp");
			this.SmallImageList.Images.SetKeyName(31, "bundle.bmp");
			this.SmallImageList.Images.SetKeyName(32, "script.bmp");
			this.SmallImageList.Images.SetKeyName(33, "process.bmp");
			this.SmallImageList.Images.SetKeyName(34, "selection.bmp");
			this.SmallImageList.Images.SetKeyName(35, "document_new.bmp");
			this.SmallImageList.Images.SetKeyName(36, "filter.bmp");
			this.SmallImageList.Images.SetKeyName(37, "folder_up.bmp");
			this.SmallImageList.Images.SetKeyName(38, "home.bmp");
			this.SmallImageList.Images.SetKeyName(39, "refresh.bmp");
			this.SmallImageList.Images.SetKeyName(40, "delete.bmp");
			this.SmallImageList.Images.SetKeyName(41, "user1_rename.bmp");
			this.SmallImageList.Images.SetKeyName(42, "scroll_rename.bmp");
			this.SmallImageList.Images.SetKeyName(43, "dataObjectVar.bmp");
			this.SmallImageList.Images.SetKeyName(44, "data.bmp");
			this.SmallImageList.Images.SetKeyName(45, "breakpoint_run.bmp");
			this.SmallImageList.Images.SetKeyName(46, "debug_into.bmp");
			this.SmallImageList.Images.SetKeyName(47, "debug_next.bmp");
			this.SmallImageList.Images.SetKeyName(48, "debug_run.bmp");
			this.SmallImageList.Images.SetKeyName(49, "debug_stop.bmp");
			this.SmallImageList.Images.SetKeyName(50, "breakpoint.bmp");
			this.SmallImageList.Images.SetKeyName(51, "application_view.bmp");
			this.SmallImageList.Images.SetKeyName(52, "breakpoint_into.bmp");
			this.SmallImageList.Images.SetKeyName(53, "arrow_right_green.bmp");
			this.SmallImageList.Images.SetKeyName(54, "media_play.bmp");
			this.SmallImageList.Images.SetKeyName(55, "media_play_green.bmp");
			this.SmallImageList.Images.SetKeyName(56, "media_pause.bmp");
			this.SmallImageList.Images.SetKeyName(57, "media_stop.bmp");
			this.SmallImageList.Images.SetKeyName(58, "media_stop_red.bmp");
			this.SmallImageList.Images.SetKeyName(59, "createObject.bmp");
			this.SmallImageList.Images.SetKeyName(60, "about.bmp");
			this.SmallImageList.Images.SetKeyName(61, "error.bmp");
			this.SmallImageList.Images.SetKeyName(62, "check.bmp");
			this.SmallImageList.Images.SetKeyName(63, "Empty.bmp");
			this.SmallImageList.Images.SetKeyName(64, "dataobject_ok.bmp");
			this.SmallImageList.Images.SetKeyName(65, "dataobject_error.bmp");
			this.SmallImageList.Images.SetKeyName(66, "dataobject_nodata.bmp");
			this.SmallImageList.Images.SetKeyName(67, "folder_view.bmp");
			this.SmallImageList.Images.SetKeyName(68, "ApplySelection.bmp");
			this.SmallImageList.Images.SetKeyName(69, "NewTextComponentVariable.bmp");
			this.SmallImageList.Images.SetKeyName(70, "textcomponentvariable.bmp");
			this.SmallImageList.Images.SetKeyName(71, "Envelope.bmp");
			this.SmallImageList.Images.SetKeyName(72, "Annex.bmp");
			this.SmallImageList.Images.SetKeyName(73, "StateNoScriptWithDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(74, "BlockDisabled.bmp");
			this.SmallImageList.Images.SetKeyName(75, "BlockMight.bmp");
			this.SmallImageList.Images.SetKeyName(76, "DocumentCopyDisabled.bmp");
			this.SmallImageList.Images.SetKeyName(77, "DocumentCopyMigtht.bmp");
			this.SmallImageList.Images.SetKeyName(78, "DocumentCopyMust.bmp");
			this.SmallImageList.Images.SetKeyName(79, "DocumentDisabled.bmp");
			this.SmallImageList.Images.SetKeyName(80, "DocumentMight.bmp");
			this.SmallImageList.Images.SetKeyName(81, "DocumentMust.bmp");
			this.SmallImageList.Images.SetKeyName(82, "InheritedBlock.bmp");
			this.SmallImageList.Images.SetKeyName(83, "InheritedMultiBlock.bmp");
			this.SmallImageList.Images.SetKeyName(84, "MultiBlock.bmp");
			this.SmallImageList.Images.SetKeyName(85, "StateAfterScriptNoDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(86, "StateAfterScriptWithDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(87, "StateBeforeScriptNoDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(88, "StateBeforeScriptWithDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(89, "StateBothScriptsNoDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(90, "StateBothScriptsWithDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(91, "StateNoScriptNoDataLink.bmp");
			this.SmallImageList.Images.SetKeyName(92, "TextComponentVariableMight.bmp");
			this.SmallImageList.Images.SetKeyName(93, "TextComponentVariableMust.bmp");
			this.SmallImageList.Images.SetKeyName(94, "BlockMust.bmp");
			this.SmallImageList.Images.SetKeyName(95, "MultiBlockMust.bmp");
			this.SmallImageList.Images.SetKeyName(96, "InheritedBlockMight.bmp");
			this.SmallImageList.Images.SetKeyName(97, "InheritedBlockMust.bmp");
			this.SmallImageList.Images.SetKeyName(98, "InheritedMultiBlockMight.bmp");
			this.SmallImageList.Images.SetKeyName(99, "InheritedMultiBlockMust.bmp");
			this.SmallImageList.Images.SetKeyName(100, "MultiBlockMight.bmp");
			this.SmallImageList.Images.SetKeyName(101, "DocumentCopy.bmp");
			this.SmallImageList.Images.SetKeyName(102, "server_from_client.bmp");
			this.SmallImageList.Images.SetKeyName(103, "checkmark.bmp");
			this.SmallImageList.Images.SetKeyName(104, "import.bmp");
			this.SmallImageList.Images.SetKeyName(105, "warning.bmp");
			this.SmallImageList.Images.SetKeyName(106, "errorsign.bmp");
			this.SmallImageList.Images.SetKeyName(107, "CheckmarkGrey.bmp");
			this.SmallImageList.Images.SetKeyName(108, "import2.bmp");
			this.SmallImageList.Images.SetKeyName(109, "printer.png");
			this.SmallImageList.Images.SetKeyName(110, "AliasTable.bmp");
			this.SmallImageList.Images.SetKeyName(111, "postage.bmp");
			this.SmallImageList.Images.SetKeyName(112, "window_gear.bmp");
			this.SmallImageList.Images.SetKeyName(113, "copy.bmp");
			this.SmallImageList.Images.SetKeyName(114, "paste.bmp");
			this.SmallImageList.Images.SetKeyName(115, "cut.bmp");
			this.SmallImageList.Images.SetKeyName(116, "column.bmp");
			this.SmallImageList.Images.SetKeyName(117, "zoom_in.bmp");
			this.SmallImageList.Images.SetKeyName(118, "zoom_out.bmp");
			this.SmallImageList.Images.SetKeyName(119, "fit_to_size.bmp");
			this.SmallImageList.Images.SetKeyName(120, "view_1_1.bmp");
			this.SmallImageList.Images.SetKeyName(121, "navigate_right.bmp");
			this.SmallImageList.Images.SetKeyName(122, "navigate_left.bmp");
			this.SmallImageList.Images.SetKeyName(123, "navigate_beginning.bmp");
			this.SmallImageList.Images.SetKeyName(124, "navigate_end.bmp");
			this.SmallImageList.Images.SetKeyName(125, "systeme.bmp");
			this.SmallImageList.Images.SetKeyName(126, "document_error.bmp");
			this.SmallImageList.Images.SetKeyName(127, "document_ok.bmp");
			this.SmallImageList.Images.SetKeyName(128, "mail2_copydisabled.bmp");
			this.SmallImageList.Images.SetKeyName(129, "mail2_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(130, "paperclip.bmp");
			this.SmallImageList.Images.SetKeyName(131, "mail.bmp");
			this.SmallImageList.Images.SetKeyName(132, "garbage.bmp");
			this.SmallImageList.Images.SetKeyName(133, "baustein_blau.bmp");
			this.SmallImageList.Images.SetKeyName(134, "lego_rot.bmp");
			this.SmallImageList.Images.SetKeyName(135, "lego_blau.bmp");
			this.SmallImageList.Images.SetKeyName(136, "lego_rot_might.bmp");
			this.SmallImageList.Images.SetKeyName(137, "lego_blau_might.bmp");
			this.SmallImageList.Images.SetKeyName(138, "lego_rot_must.bmp");
			this.SmallImageList.Images.SetKeyName(139, "lego_blau_must.bmp");
			this.SmallImageList.Images.SetKeyName(140, "multi_lego_rot_must.bmp");
			this.SmallImageList.Images.SetKeyName(141, "multi_lego_blau.bmp");
			this.SmallImageList.Images.SetKeyName(142, "multi_lego_blau_might.bmp");
			this.SmallImageList.Images.SetKeyName(143, "multi_lego_blau_must.bmp");
			this.SmallImageList.Images.SetKeyName(144, "multi_lego_rot.bmp");
			this.SmallImageList.Images.SetKeyName(145, "multi_lego_rot_might.bmp");
			this.SmallImageList.Images.SetKeyName(146, "textcomponentvariable_must.bmp");
			this.SmallImageList.Images.SetKeyName(147, "textcomponentvariable_add.bmp");
			this.SmallImageList.Images.SetKeyName(148, "textcomponentvariable_might.bmp");
			this.SmallImageList.Images.SetKeyName(149, "document_must.bmp");
			this.SmallImageList.Images.SetKeyName(150, "docucollection.bmp");
			this.SmallImageList.Images.SetKeyName(151, "document.bmp");
			this.SmallImageList.Images.SetKeyName(152, "document_might.bmp");
			this.SmallImageList.Images.SetKeyName(153, "document_gear.bmp");
			this.SmallImageList.Images.SetKeyName(154, "inputbin.bmp");
			this.SmallImageList.Images.SetKeyName(155, "inputbin_add.bmp");
			this.SmallImageList.Images.SetKeyName(156, "printer_warning.bmp");
			this.SmallImageList.Images.SetKeyName(157, "document_copy_must.bmp");
			this.SmallImageList.Images.SetKeyName(158, "document_copy.bmp");
			this.SmallImageList.Images.SetKeyName(159, "document_copy_might.bmp");
			this.SmallImageList.Images.SetKeyName(160, "folder_out.bmp");
			this.SmallImageList.Images.SetKeyName(161, "folder_into.bmp");
			this.SmallImageList.Images.SetKeyName(162, "server_preferences.bmp");
			this.SmallImageList.Images.SetKeyName(163, "server.bmp");
			this.SmallImageList.Images.SetKeyName(164, "server_delete.bmp");
			this.SmallImageList.Images.SetKeyName(165, "server_error.bmp");
			this.SmallImageList.Images.SetKeyName(166, "server_new.bmp");
			this.SmallImageList.Images.SetKeyName(167, "XmlSchema.bmp");
			this.SmallImageList.Images.SetKeyName(168, "server_ok.bmp");
			this.SmallImageList.Images.SetKeyName(169, "data_find.bmp");
			this.SmallImageList.Images.SetKeyName(170, "lego_blau_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(171, "lego_rot_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(172, "document_copy_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(173, "document_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(174, "cubes_blue_edit.bmp");
			this.SmallImageList.Images.SetKeyName(175, "cubes_blue.bmp");
			this.SmallImageList.Images.SetKeyName(176, "cubes_blue_add.bmp");
			this.SmallImageList.Images.SetKeyName(177, "cubes_blue_delete.bmp");
			this.SmallImageList.Images.SetKeyName(178, "data_next.bmp");
			this.SmallImageList.Images.SetKeyName(179, "data_previous.bmp");
			this.SmallImageList.Images.SetKeyName(180, "data_refresh.bmp");
			this.SmallImageList.Images.SetKeyName(181, "printer_view.bmp");
			this.SmallImageList.Images.SetKeyName(182, "clock.bmp");
			this.SmallImageList.Images.SetKeyName(183, "branch.bmp");
			this.SmallImageList.Images.SetKeyName(184, "branch_element.bmp");
			this.SmallImageList.Images.SetKeyName(185, "recycle.bmp");
			this.SmallImageList.Images.SetKeyName(186, "notebook.bmp");
			this.SmallImageList.Images.SetKeyName(187, "inputbin_warning.bmp");
			this.SmallImageList.Images.SetKeyName(188, "data_find.bmp");
			this.SmallImageList.Images.SetKeyName(189, "step.bmp");
			this.SmallImageList.Images.SetKeyName(190, "inbox_into.bmp");
			this.SmallImageList.Images.SetKeyName(191, "node.bmp");
			this.SmallImageList.Images.SetKeyName(192, "overlay_disabled_right.bmp");
			this.SmallImageList.Images.SetKeyName(193, "overlay_disabled_left.bmp");
			this.SmallImageList.Images.SetKeyName(194, "overlay_can.bmp");
			this.SmallImageList.Images.SetKeyName(195, "overlay_required.bmp");
			this.SmallImageList.Images.SetKeyName(196, "overlay_disabled_gray.BMP");
			this.SmallImageList.Images.SetKeyName(197, "undo_all.bmp");
			this.SmallImageList.Images.SetKeyName(198, "astrologer.bmp");
			this.SmallImageList.Images.SetKeyName(199, "package.bmp");
			this.SmallImageList.Images.SetKeyName(200, "package_delete.bmp");
			this.SmallImageList.Images.SetKeyName(201, "package_add.bmp");
			this.SmallImageList.Images.SetKeyName(202, "arrow_down_blue.bmp");
			this.SmallImageList.Images.SetKeyName(203, "arrow_up_blue.bmp");
			this.SmallImageList.Images.SetKeyName(204, "SortArrow_ascending.bmp");
			this.SmallImageList.Images.SetKeyName(205, "SortArrow_descending.bmp");
			this.SmallImageList.Images.SetKeyName(206, "text_align_right.bmp");
			this.SmallImageList.Images.SetKeyName(207, "text_bold.bmp");
			this.SmallImageList.Images.SetKeyName(208, "text_italics.bmp");
			this.SmallImageList.Images.SetKeyName(209, "text_underlined.bmp");
			this.SmallImageList.Images.SetKeyName(210, "text_align_center.bmp");
			this.SmallImageList.Images.SetKeyName(211, "text_align_justified.bmp");
			this.SmallImageList.Images.SetKeyName(212, "text_align_left.bmp");
			this.SmallImageList.Images.SetKeyName(213, "text.bmp");
			this.SmallImageList.Images.SetKeyName(214, "registry.bmp");
			this.SmallImageList.Images.SetKeyName(215, "window_toolbar.bmp");
			this.SmallImageList.Images.SetKeyName(216, "table.bmp");
			this.SmallImageList.Images.SetKeyName(217, "window_dialog.bmp");
			this.SmallImageList.Images.SetKeyName(218, "disk_blue.bmp");
			this.SmallImageList.Images.SetKeyName(219, "exit.bmp");
			this.SmallImageList.Images.SetKeyName(220, "debug.bmp");
			this.SmallImageList.Images.SetKeyName(221, "control_panel.bmp");
			this.SmallImageList.Images.SetKeyName(222, "gear.bmp");
			this.SmallImageList.Images.SetKeyName(223, "gear_run.bmp");
			this.SmallImageList.Images.SetKeyName(224, "gear_stop.bmp");
			this.SmallImageList.Images.SetKeyName(225, "gear_pause.bmp");
			this.SmallImageList.Images.SetKeyName(226, "gear_error.bmp");
			this.SmallImageList.Images.SetKeyName(227, "gears.bmp");
			this.SmallImageList.Images.SetKeyName(228, "gears_run.bmp");
			this.SmallImageList.Images.SetKeyName(229, "gears_stop.bmp");
			this.SmallImageList.Images.SetKeyName(230, "gears_pause.bmp");
			this.SmallImageList.Images.SetKeyName(231, "jar.bmp");
			this.SmallImageList.Images.SetKeyName(232, "inputbin_rename.bmp");
			this.SmallImageList.Images.SetKeyName(233, "inputbin_remove.bmp");
			this.SmallImageList.Images.SetKeyName(234, "gear_new.bmp");
			this.SmallImageList.Images.SetKeyName(235, "data_disk.bmp");
			this.SmallImageList.Images.SetKeyName(236, "data_out.bmp");
			this.SmallImageList.Images.SetKeyName(237, "PDF.bmp");
			this.SmallImageList.Images.SetKeyName(238, "xps.bmp");
			this.SmallImageList.Images.SetKeyName(239, "word.bmp");
			this.SmallImageList.Images.SetKeyName(240, "tif.bmp");
			this.SmallImageList.Images.SetKeyName(241, "document_out.bmp");
			this.SmallImageList.Images.SetKeyName(242, "component_green.bmp");
			this.SmallImageList.Images.SetKeyName(243, "component_red.bmp");
			this.SmallImageList.Images.SetKeyName(244, "component_yellow.bmp");
			this.SmallImageList.Images.SetKeyName(245, "arrow_right_blue.bmp");
			this.SmallImageList.Images.SetKeyName(246, "debug_add.bmp");
			this.SmallImageList.Images.SetKeyName(247, "debug_delete.bmp");
			this.SmallImageList.Images.SetKeyName(248, "redo.bmp");
			this.SmallImageList.Images.SetKeyName(249, "text_lock.bmp");
			this.SmallImageList.Images.SetKeyName(250, "printer_email.bmp");
			this.SmallImageList.Images.SetKeyName(251, "printer_outsourcing.bmp");
			this.SmallImageList.Images.SetKeyName(252, "lego_blau_disabled2.bmp");
			this.SmallImageList.Images.SetKeyName(253, "multi_lego_blau_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(254, "lego_rot_disabled2.bmp");
			this.SmallImageList.Images.SetKeyName(255, "multi_lego_rot_disabled.bmp");
			this.SmallImageList.Images.SetKeyName(256, "garbage_empty.bmp");
			this.SmallImageList.Images.SetKeyName(257, "recycle.bmp");
			this.SmallImageList.Images.SetKeyName(258, "delete2.bmp");
			// 
			// btnAccept
			// 
			this.btnAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAccept.Location = new System.Drawing.Point(146, 351);
			this.btnAccept.TabIndex = 4;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(227, 351);
			this.btnCancel.TabIndex = 5;
			// 
			// itemsSandGrid
			// 
			this.itemsSandGrid.Size = new System.Drawing.Size(300, 146);
			this.itemsSandGrid.TabIndex = 1;
			// 
			// groupBoxInput
			// 
			this.groupBoxInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxInput.Controls.Add(this.label3);
			this.groupBoxInput.Controls.Add(this.label2);
			this.groupBoxInput.Controls.Add(this.numericUpDownPriority);
			this.groupBoxInput.Controls.Add(this.label1);
			this.groupBoxInput.Controls.Add(this.numericUpDownHoldtime);
			this.groupBoxInput.Location = new System.Drawing.Point(2, 302);
			this.groupBoxInput.Name = "groupBoxInput";
			this.groupBoxInput.Size = new System.Drawing.Size(300, 40);
			this.groupBoxInput.TabIndex = 5;
			this.groupBoxInput.TabStop = false;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(114, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(47, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Stunden";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(190, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(45, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Priorität:";
			// 
			// numericUpDownPriority
			// 
			this.numericUpDownPriority.Location = new System.Drawing.Point(237, 14);
			this.numericUpDownPriority.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownPriority.Name = "numericUpDownPriority";
			this.numericUpDownPriority.Size = new System.Drawing.Size(55, 20);
			this.numericUpDownPriority.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Haltezeit:";
			// 
			// numericUpDownHoldtime
			// 
			this.numericUpDownHoldtime.Location = new System.Drawing.Point(59, 14);
			this.numericUpDownHoldtime.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
			this.numericUpDownHoldtime.Name = "numericUpDownHoldtime";
			this.numericUpDownHoldtime.Size = new System.Drawing.Size(55, 20);
			this.numericUpDownHoldtime.TabIndex = 2;
			// 
			// PrinterSelectDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(304, 380);
			this.Controls.Add(this.groupBoxInput);
			this.Name = "PrinterSelectDialog";
			this.Controls.SetChildIndex(this.btnAccept, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxInput, 0);
			this.groupBoxInput.ResumeLayout(false);
			this.groupBoxInput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriority)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHoldtime)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}

}
