using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Klasse welche eine Zeile von den InitParametern in Keyname,Promptname,DefaultValue,InputMask aufteilt
    /// </summary>
    public class StartParameterUtils
    {
        /// <summary>
        /// Private eigegenschaften deklarieren.
        /// </summary>
        private string _strParameter;
        /// <summary>
        /// KeyName eigegenschaft.
        /// </summary>
        public string KeyName { get; private set; }
        /// <summary>
        /// Prompt eigegenschaft.
        /// </summary>
        public string Prompt { get; private set; }
        /// <summary>
        /// DefaultValue eigegenschaft.
        /// </summary>
        public string DefaultValue { get; private set; }
        /// <summary>
        /// InputMask eigegenschaft.
        /// </summary>
        public string InputMask { get; private set; }
        /// <summary>
        /// Default ContoStructure.
        /// </summary>
        public StartParameterUtils()
        {
            this._strParameter = "";
            this.KeyName = "";
            this.Prompt = "";
            this.DefaultValue = "";
            this.InputMask = "";

        }
        /// <summary>
        /// Parameter ContoStructure.
        /// </summary>
        /// <param name="strParameter">String Unresolved variables.</param>
        public StartParameterUtils(string strParameter)
        {
            // Only trims and stores the text; the fields are filled by
            // GetSelectionStartParameterFields.
            if (strParameter == null)
                throw new ArgumentNullException("strParameter");
            this._strParameter = strParameter.Trim();
            this.KeyName = "";
            this.Prompt = "";
            this.DefaultValue = "";
            this.InputMask = "";
        }
        /// <summary>
        /// Diese Methode (GetSelectionStartParameterFields) splittet einen String in KeyName, Prompt, DefaultValue und InputMask auf und füllt das Resultat in public variablen.
        /// </summary>
        /// <param name="strParameter">Unresloved variables .</param>
        public void GetSelectionStartParameterFields(string strParameter)
        {
            if (strParameter == null)
                throw new ArgumentNullException("strParameter");
            // The line has the form Key="Prompt","Default","Mask"; the first comma-separated part
            // holds the key and the prompt.
            this._strParameter = strParameter.Trim();
            if (this._strParameter != "")
            {
                // Without '=' the line is rejected before any field is changed, so the earlier
                // values stay.
                if (this._strParameter.Contains("="))
                {
                    this.KeyName = GetKey(this._strParameter);
                    this.Prompt = GetPrompt(this._strParameter);
                    this.DefaultValue = GetDefaultValue(this._strParameter);
                    this.InputMask = GetInputMask(this._strParameter);
                }
                else
                    throw new Exception("missingKey");
            }
            else
                throw new Exception("emptyKey");
        }

        /// <summary>
        /// Diese Methode teilt Multiline Parameter in einzelne Lines auf.
        /// </summary>
        /// <param name="multiLineStartParameter">Double Quoted String.</param>
        /// <returns>Liefert die Array von Multiline Parameter.</returns>
        public string[] SplitMultiLineStartParameter(string multiLineStartParameter)
        {
            if (multiLineStartParameter == null)
                throw new ArgumentNullException("multiLineStartParameter");
            multiLineStartParameter = multiLineStartParameter.Replace("\r", string.Empty);
            // Line ends are reduced to '\n' before splitting, and blank lines are dropped, so CRLF
            // and LF input give the same lines.
            return multiLineStartParameter.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Methode gibt den Key von Parameter aus.
        /// </summary>
        /// <param name="value">String.</param>
        /// <returns>Liefert den Key als String zurück.</returns>

        private string GetKey(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            string strVarValue = "";
            // The split is on every comma, so a comma inside a quoted prompt or default moves the
            // later fields.
            string[] strSplitStr = value.Split(',');
            if (strSplitStr.Any())
            {
                string[] str1Split = strSplitStr[0].Split('=');
                if (str1Split.Any() && str1Split[0].Trim() != "")
                    strVarValue = str1Split[0].Trim();
            }
            return strVarValue;
        }

        /// <summary>
        /// Methode gibt den Prompt von Parameter aus.
        /// </summary>
        /// <param name="value">String.</param>
        /// <returns>Liefert einen Prompt als String zurück.</returns>
        private string GetPrompt(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            string strVarValue = "";
            string[] strSplitStr = value.Split(',');
            if (strSplitStr.Any())
            {
                string[] str1Split = strSplitStr[0].Split('=');
                // Text after a second '=' in the first part is ignored.
                if (str1Split.Count() > 1)
                {
                    string strVar = str1Split[1].Trim();
                    // One character is cut from each end to remove the quotes, e.g. "\"Name\""
                    // becomes "Name"; a single character is kept as it is.
                    if (strVar != "" && strVar.Length > 1)
                        strVarValue = strVar.Substring(1, strVar.Length - 2);
                    else
                        strVarValue = strVar;
                }
            }
            return strVarValue;
        }
        /// <summary>
        /// Methode gibt den DefaultValue von Parameter aus.
        /// </summary>
        /// <param name="value">String.</param>
        /// <returns>Liefert DefaultValue als String zurück.</returns>

        private string GetDefaultValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            string strVarValue = "";
            if (value.Contains(","))
            {
                string[] sSplitStr = value.Split(',');
                if (sSplitStr.Count() > 1)
                {
                    string str = sSplitStr[1].Trim();
                    // Quotes are removed by cutting the first and last character; "\"\"" and empty
                    // give "".
                    if (str != "\"\"" && str != "")
                        strVarValue = str.Substring(1, str.Length - 2);
                    else
                        strVarValue = "";
                }
            }
            return strVarValue;
        }
        /// <summary>
        /// Methode gibt den InputMask.
        /// </summary>
        /// <param name="value">String.</param>
        /// <returns>Liefert InputMask als String zurück.</returns>
        private string GetInputMask(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            string strVarValue = "";
            if (value.Contains(","))
            {
                string[] sSplitStr = value.Split(',');
                // The mask is the third comma-separated field; with fewer fields it stays empty.
                if (sSplitStr.Count() > 2)
                {
                    string str = sSplitStr[2].Trim();
                    if (str != "\"\"" && str != "")
                        strVarValue = str.Substring(1, str.Length - 2);
                    else
                        strVarValue = "";
                }
            }
            return strVarValue;
        }

        /// <summary>
        /// Methode Ersetzt alle Leerzeichen durch Underscore.
        /// </summary>
        /// <param name="strInput">String.</param>
        /// <returns>Liefert einen String zurück.</returns>
        public string ReplaceSpaceWithUnderScore(string strInput)
        {
            //remove multiple spaces
            strInput = Regex.Replace(strInput, @"\s+", " ");
            // Whitespace runs were collapsed first, so "a  b" becomes "a_b" and not "a__b".
            strInput = strInput.Trim().Replace(" ", "_");
            return strInput;
        }
    }
}
