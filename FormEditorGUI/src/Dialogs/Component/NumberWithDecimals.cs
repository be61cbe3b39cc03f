/*
 * Edits a decimal number in two right-aligned text boxes, one for the integral part and one for
 * the digits after the point. The text is the source of truth. The getters of IsValid and Value,
 * and the setters of IntegralDigits and DecimalDigits, re-run TextToValue, which gives 0 and
 * invalid whenever a box breaks its digit-count pattern. Setting Value writes the boxes through
 * ValueToText.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;

namespace FormEditorGUI.Dialogs.Component {
  public class NumberWithDecimals : UserControl {
    private bool amReadOnly;
    private bool amValid;
    private int myDecimalDigits = 2;
    private int myIntegralDigits = 10;
    private decimal myValue;
    private System.ComponentModel.IContainer components;
    private TextBox myDecimalPartTextBox;
    private TextBox myIntegralPartTextBox;
    
    public NumberWithDecimals() {
      InitializeComponent();
    }

    public int IntegralDigits {
      get { return myIntegralDigits; }
      set {
        myIntegralDigits = value;
        // One extra character leaves room for a sign, and the floor of 2 still allows "-0" when
        // IntegralDigits is 0.
        myIntegralPartTextBox.MaxLength = Math.Max(2, myIntegralDigits + 1);
        TextToValue();
      }
    }

    public int DecimalDigits {
      get { return myDecimalDigits; }
      set {
        myDecimalDigits = value;
        if (myDecimalDigits > 0) {
          myDecimalPartTextBox.Visible = true;
          myDecimalPartTextBox.MaxLength = myDecimalDigits;
          AdjustDecimalsWidth();
        }
        else {
          myDecimalPartTextBox.Visible = false;
          myDecimalPartTextBox.MaxLength = myDecimalDigits;
          // Clearing the hidden box keeps it matching the zero-length decimal pattern, so the
          // value can still be valid.
          myDecimalPartTextBox.Text = "";
        }
        TextToValue();
      }
    }

    public bool IsValid {
      get {
        TextToValue();
        return amValid;
      }
    }
    
    public decimal Value {
      get {
        TextToValue();
        return myValue;
      }
      set {
        myValue = value;
        // Validity is set first because ValueToText writes the boxes only while amValid is true.
        amValid = true;
        ValueToText();
      }
    }
    
    private void TextToValue() {
      Regex integralPartRegEx;
      if (myIntegralDigits == 0) {
        integralPartRegEx = new Regex("^[+-]?0$");
      }
      else {
        integralPartRegEx = new Regex("^[+-]?[0-9]{1," + myIntegralDigits.ToString() + "}$");
      }
      Regex decimalPart = new Regex("^[0-9]{0," + myDecimalDigits.ToString() + "}$");
      if (integralPartRegEx.IsMatch(myIntegralPartTextBox.Text) && decimalPart.IsMatch(myDecimalPartTextBox.Text)) {
        amValid = true;
        // The en-GB culture fixes '.' as the separator for joining and parsing whatever the user's
        // culture is; for example "12" and "5" give 12.5.
        myValue = Decimal.Parse(myIntegralPartTextBox.Text + "." + myDecimalPartTextBox.Text, 
          CultureInfo.GetCultureInfo("en-GB"));
      }
      else {
        amValid = false;
        myValue = 0;
      }
    }
            
    private void ValueToText() {
      if (amValid) {
        // The appended point ensures a second element: 12 becomes "12." and splits into "12" and
        // "", while 3.5 splits into "3" and "5".
        string[] parts = (myValue.ToString(CultureInfo.GetCultureInfo("en-GB")) + ".").Split('.');
        myIntegralPartTextBox.Text = parts[0];
        myDecimalPartTextBox.Text = parts[1];
      }
    }

    public void SelectFirst() {
      myIntegralPartTextBox.Select();
    }
    
    private void AdjustDecimalsWidth() {
      string decimalsText = myDecimalPartTextBox.Text;
      // Fills the box with one zero per allowed digit so the preferred width is measured for a
      // full entry, then the user's text is restored.
      if (decimalsText.Length <= myDecimalDigits) myDecimalPartTextBox.Text = new String('0', myDecimalDigits);
      // set the width, so the text box will be wide enough to show the text
      myDecimalPartTextBox.Width = myDecimalPartTextBox.GetPreferredSize(new Size(0, 0)).Width;
      myDecimalPartTextBox.Text = decimalsText;
    }

    private void NumberWithDecimals_Load(object sender, EventArgs e) {
      AdjustDecimalsWidth();
    }

    public bool ReadOnly {
      get { return amReadOnly; }
      set { amReadOnly = myIntegralPartTextBox.ReadOnly = myDecimalPartTextBox.ReadOnly = value; }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.myDecimalPartTextBox = new TextBox();
      this.myIntegralPartTextBox = new TextBox();
      this.SuspendLayout();
      // 
      // myDecimalPartTextBox
      // 
      this.myDecimalPartTextBox.Location = new Point(108, 0);
      this.myDecimalPartTextBox.Name = "myDecimalPartTextBox";
      this.myDecimalPartTextBox.Size = new Size(14, 20);
      this.myDecimalPartTextBox.TabIndex = 3;
      this.myDecimalPartTextBox.Text = "0";
      this.myDecimalPartTextBox.TextAlign = HorizontalAlignment.Right;
      // 
      // myIntegralPartTextBox
      // 
      this.myIntegralPartTextBox.Location = new Point(0, 0);
      this.myIntegralPartTextBox.Name = "myIntegralPartTextBox";
      this.myIntegralPartTextBox.Size = new Size(100, 20);
      this.myIntegralPartTextBox.TabIndex = 2;
      this.myIntegralPartTextBox.TextAlign = HorizontalAlignment.Right;
      // 
      // NumberWithDecimals
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.myDecimalPartTextBox);
      this.Controls.Add(this.myIntegralPartTextBox);
      this.Name = "NumberWithDecimals";
      this.Size = new Size(236, 20);
      this.Load += new EventHandler(this.NumberWithDecimals_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
