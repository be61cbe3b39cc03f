/*
 * Collects the settings for a new print stack, loads a printer and a postage definition from the
 * repository, and builds the stack in the database. Parameters are set and read by name through
 * SetParam and GetParam, which fill the typed properties. The Define methods store a printer item
 * and a postage definition manager in fields that EnumEnvelopes, Gen_Stack and GetParam read
 * later, so they must be called first where those methods need them. Gen_Stack creates the stack
 * row, fills the parameters of the update statement and runs it, then updates the stack totals,
 * all in one transaction. Dispose releases the postage definition manager.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Threading;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Foundation;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Utils;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;
using OdinTypes = IxleRen.Common.Types;
using CommonTypes = IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeComponent
{
  /// <summary>
  /// Odin filter object
  /// </summary>
  public class OdinFilter : OdinTypes.IOdinFilterComponentContext, OdinTypes.IOdinFilter, IDisposable
  {
    #region Constructor and Destructor

    /// <summary>
    /// standard constructor
    /// </summary>
    public OdinFilter(IOdinFilterExecutionContext executionContext, OdinTypes.DatabaseAlias dbAlias )
    {
      // Both arguments are required because later methods use the execution context and the alias
      // without checking them again.
      if (executionContext == null)
        throw new ArgumentNullException("executionContext");
      if (dbAlias == null)
        throw new ArgumentNullException("dbAlias");

      this.fExecutionContext = executionContext;
      this.fDbAlias = dbAlias;
      // HoldTime defaults to 12, which Gen_Stack reads as hours for delete stacks. Priority
      // defaults to 255. OmrType, StackObjectSql and MessageText stay null until set, and
      // Gen_Stack writes them into the stack row as they are.
      this.StackType  = 0;
      this.HoldTime   = 12;
      this.StackState = 0;
      this.UpdateSql  = string.Empty;
      this.Priority   = 255;
      this.FilterName = string.Empty;
    }
    #endregion

    #region Private functions

    /// <summary>
    /// Check, if this object is a MonaLisa Variable
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private object UnpackMonaLisaVariable(object value)
    {
      // The exact type is compared, so a subclass of MonalisaVariable is not unwrapped. A null
      // value throws NullReferenceException here, before any conversion in SetParam.
      if (value.GetType() == typeof(OdinTypes.MonalisaVariable)
      )
      {
        OdinTypes.MonalisaVariable monVariableRef = value as OdinTypes.MonalisaVariable; 

        // The native value is returned so that the Convert call or string cast in SetParam works
        // on the wrapped value, not on the wrapper.
        return monVariableRef.NativeValue;
      }

      return value;
    }    

    /// <summary>
    /// Load a printer reference
    /// </summary>
    /// <param name="printerRef"></param>
    private void LoadPrinter(OdinTypes.RepositoryReference printerRef)
    {
      // At least one of OId or label must be present. If both are empty, the method fails before
      // the repository is queried.
      if (string.IsNullOrEmpty(printerRef.ItemOId) && string.IsNullOrEmpty(printerRef.ItemLabel))
        throw new ArgumentException(SR.ErrorFilterLoadPrinter);

      try
      {
        // A successful lookup replaces any printer loaded earlier. EnumEnvelopes and the printer
        // parameters of Gen_Stack read this field.
        this.fPrinterItem = fExecutionContext.ProcessManager.Runtime.RepositoryService.ObtainItem(printerRef);
      }
      catch (IxleRen.Runtime.Types.RuntimeException e)
      {
        // Only a repository DataNotFound error becomes a PrinterNotFound exception. Every other
        // runtime exception is rethrown unchanged.
        if (e.Category.Equals("Repository", StringComparison.InvariantCultureIgnoreCase) &&
            e.Token.Equals("DataNotFound", StringComparison.InvariantCultureIgnoreCase))
        {
          string err = null;

          // An empty label means the reference was built by OId, so the message names the OId.
          // Otherwise it names the label and the item type.
          if (string.IsNullOrEmpty(printerRef.ItemLabel))
            err = SR.PrinterOIdNotFound(printerRef.ItemOId);
          else
            err = SR.PrinterNameNotFound(printerRef.ItemLabel, printerRef.ItemType.ToString());
          
          throw new OdinRuntimeException("OdinFilter", "PrinterNotFound", err);
        }

        throw;
      }
    }

    /// <summary>
    /// check if the requested parameter name is up to date
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    private string IsObsoleteParameter(string parameterName)
    {
      // Returns null for any name not listed, and callers then report it as unknown. The returned
      // text becomes an exception message.
      string reason = null;

      // Names are matched case-insensitively. POSTAGEDEFOBJ and PRINTER get a message pointing to
      // the Define methods; every other listed name is reported as obsolete.
      if (parameterName.Equals("JOB_DEFQUERY", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("PAPERDEFOBJ", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("INITIATORTYPE", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("PRINTERGROUP", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("ENV_ANNEX", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("ENV_ANNEX_PAGES", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("STOREDPROC", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("ENV_GROUPQUERY", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("ENV_INSERTQUERY", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("ENV_STATE", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("PORTO_TAB", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("PORTO_TAB_STR", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ObsoleteParameter(parameterName);
      else if (parameterName.Equals("POSTAGEDEFOBJ", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ParameterReplacedByMethod(parameterName, "DefinePostageDefinitionByName, DefinePostageDefinitionByOId");
      else if (parameterName.Equals("PRINTER", StringComparison.InvariantCultureIgnoreCase))
        reason = SR.ParameterReplacedByMethod(parameterName,"DefinePrinterByName, DefinePrinterByOId");

      // The reason is null if no branch matched.
      return reason;
    }
    #endregion
     
    #region Properties
    /// <summary>
    /// get/set the stack priority value for the new stack
    /// </summary>
    public Int16 Priority
    {
      get { return fPriority; }
      set { fPriority = value; }
    }

    /// <summary>
    /// get/set the stack hold time
    /// </summary>
    public int HoldTime
    {
      // Gen_Stack adds this many hours to the current local time to set the deletion time of a
      // delete stack (StackType 99).
      get { return fHoldTime; }
      set { fHoldTime = value; }
    }

    /// <summary>
    /// get/set the type of the stack to generate by the filter
    /// </summary>
    public byte StackType
    {
      // The value 99 makes Gen_Stack create a delete stack, whatever StackState says.
      get { return fStackType; }
      set { fStackType = value; }
    }

    /// <summary>
    /// get/set the state of the stack to generate by the filter
    /// </summary>
    public byte StackState
    {
      // Gen_Stack casts this byte to OdinStackState without checking the range.
      get { return fStackState; }
      set { fStackState = value; }
    }

    /// <summary>
    /// get/set the update-sql command, which is used for generating the stack
    /// </summary>
    public string UpdateSql
    {
      // Gen_Stack needs this statement to be non-empty and to contain a StackId parameter.
      get { return fUpdateSql;  }
      set { fUpdateSql = value; }
    }

    /// <summary>
    /// get/set the letter for OMR-programm to define the layout
    /// </summary>
    public string OmrType
    {
      // Both OMR_TYP and OMR_TYPE read and write this property.
      get { return this.fOmrType; }
      set { this.fOmrType = value; }
    }

    /// <summary>
    /// get/set a sql command, which is called in case of the printing of this stack
    /// </summary>
    public string StackObjectSql
    {
      // Gen_Stack stores it in column ODS_STACKOBJECTSQL of the new stack.
      get { return fStackObjectSql;  }
      set { fStackObjectSql = value; }
    }

    ///<summary>
    /// get/set the filter name for the new stack
    /// </summary>
    public string FilterName
    {
      // Gen_Stack stores it in column ODS_FILTERNAME.
      get { return fFilterName; }
      set { fFilterName = value; }
    }

    /// <summary>
    /// get/set the filter message text for the new stack
    /// </summary>
    public string MessageText
    {
      // Gen_Stack stores it in column ODS_MESSAGETEXT.
      get { return fMessageText; }
      set { fMessageText = value; }
    }

    protected OdinTypes.ITraceSource TraceSource
    {
      // The trace source is fetched from the factory with the key "odin" on every access.
      get { return CalvetroTraceSourceFactory.GetTraceSource("odin"); }
    }
    #endregion

    #region IOdinFilterComponent-Implementations
    /// <summary>
    /// setting of filter parameter
    /// </summary>
    /// <param name="parameterName"></param>
    /// <param name="parameterValue"></param>
    public void SetParam(string parameterName, object parameterValue)
    {
      // The expected type name is recorded before converting, so the catch block can report it if
      // the conversion fails.
      string parameterType = null;

      try
      {        

        // Each branch unwraps the value and then converts it with Convert or a direct string cast.
        if (string.Compare(parameterName, "PRIORITY", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (Int16).Name;
          // Convert.ToInt16 turns the string "300" into 300. The value 40000 throws
          // OverflowException and "abc" throws FormatException; neither is caught here, so both
          // reach the caller unchanged. Only InvalidCastException becomes an ArgumentException.
          this.Priority = System.Convert.ToInt16(UnpackMonaLisaVariable(parameterValue));
        }
        else if (string.Compare(parameterName, "HOLDTIME", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (int).Name;
          this.HoldTime = System.Convert.ToInt32(UnpackMonaLisaVariable(parameterValue));
        }
        else if (string.Compare(parameterName, "STACKTYPE", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (byte).Name;
          this.StackType = System.Convert.ToByte(UnpackMonaLisaVariable(parameterValue));
        }
        else if (string.Compare(parameterName, "UPDATE_SQL", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (string).Name;
          // A direct cast is used, so a non-string value such as an int throws
          // InvalidCastException, which the catch block reports as a wrong parameter type.
          this.UpdateSql = (string) UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "OMR_TYP", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (string).Name;
          // OMR_TYP and OMR_TYPE set the same property.
          this.OmrType = (string) UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "OMR_TYPE", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof(string).Name;
          this.OmrType = (string)UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "STACKOBJECTSQL", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (string).Name;
          this.StackObjectSql = (string) UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "FILTERNAME", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof(string).Name;
          this.FilterName = (string)UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "MESSAGETEXT", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof(string).Name;
          this.MessageText = (string)UnpackMonaLisaVariable(parameterValue);
        }
        else if (string.Compare(parameterName, "STATE", StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          parameterType = typeof (byte).Name;
          // STATE is the parameter name for StackState.
          this.StackState = System.Convert.ToByte(UnpackMonaLisaVariable(parameterValue));
        }
        else
        {
          // Every unrecognized name throws ArgumentException, with the obsolete text if there is
          // one, so no name is silently ignored.
          string reason = IsObsoleteParameter(parameterName);

          if (reason == null)
            reason = SR.UnknownParamterName(parameterName);

          throw new ArgumentException(reason);
        }
      }
      catch (InvalidCastException e)
      {
        // The value is non-null here, because a null value fails in UnpackMonaLisaVariable with a
        // different exception.
        throw new ArgumentException(SR.InvalidParameterType(parameterName, parameterType, parameterValue.GetType().Name), e);
      }
    }

    /// <summary>
    /// getting of filter paramter
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    public string GetParam(string parameterName)
    {
      // Accepts the same names as SetParam, plus two read-only names, POSTAGEDEF_STR and
      // DBALIAS_NAME. Numbers are returned with ToString in the current culture.
      if (string.Compare(parameterName, "PRIORITY", StringComparison.InvariantCultureIgnoreCase) == 0)
        return this.Priority.ToString();
      if (string.Compare(parameterName, "HOLDTIME", StringComparison.InvariantCultureIgnoreCase) == 0)
        return this.HoldTime.ToString();
      if (string.Compare(parameterName, "STACKTYPE", StringComparison.InvariantCultureIgnoreCase) == 0)
        return this.StackType.ToString();
      if (string.Compare(parameterName, "UPDATE_SQL", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fUpdateSql;
      if (string.Compare(parameterName, "OMR_TYP", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fOmrType;
      if (string.Compare(parameterName, "OMR_TYPE", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fOmrType;
      if (string.Compare(parameterName, "STACKOBJECTSQL", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fStackObjectSql;
      if (string.Compare(parameterName, "FILTERNAME", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fFilterName;
      if (string.Compare(parameterName, "MESSAGETEXT", StringComparison.InvariantCultureIgnoreCase) == 0)
        return fMessageText;
      if (string.Compare(parameterName, "STATE", StringComparison.InvariantCultureIgnoreCase) == 0)
        return this.StackState.ToString();
      if (string.Compare(parameterName, "POSTAGEDEF_STR", StringComparison.InvariantCultureIgnoreCase) == 0)
      {
        // One of the DefinePostageDefinition methods must have been called before POSTAGEDEF_STR
        // can be read.
        if (fPostageDefinition == null)
          throw new System.InvalidOperationException(SR.PostageDefinitionNotDefined);

        return fPostageDefinition.CommaSeparatedPortoClassNames;
      }
      // The alias name comes from the alias passed to the constructor.
      if (string.Compare(parameterName, "DBALIAS_NAME", StringComparison.InvariantCultureIgnoreCase) == 0)
        return this.fDbAlias.AliasName;
      else
      {
        // Unknown names take the same error path as in SetParam.
        string reason = IsObsoleteParameter(parameterName); 
        
        if (reason == null)
          reason = SR.UnknownParamterName(parameterName);

        throw new ArgumentException(reason);
      }
    }

    /// <summary>
    /// get a Odin printer by name
    /// </summary>
    /// <param name="printerName">name of the printer</param>
    /// <param name="type">type of the printer</param>
    public void DefinePrinterByName(string printerName, CommonTypes.IxleRenObjectType type)
    {
      // Builds a reference by label with OId 0 and an empty string, the given type, and the system
      // OId of the current process. LoadPrinter rejects it only if printerName is empty.
      OdinTypes.RepositoryReference printerRef = new OdinTypes.RepositoryReference(printerName, 0L, string.Empty, type, OdinTypes.RepositoryReferenceType.Unknown, fExecutionContext.ProcessManager.Process.SystemOId);
      this.LoadPrinter(printerRef);
    }

    /// <summary>
    /// get a Odin printer by oid
    /// </summary>
    /// <param name="printerOId">the OId of the printer</param>
    public void DefinePrinterByOId(string printerOId)
    {
      // Builds a reference by OId, scoped to the system OId of the current process.
      OdinTypes.RepositoryReference printerRef = new OdinTypes.RepositoryReference(printerOId, fExecutionContext.ProcessManager.Process.SystemOId, OdinTypes.RepositoryReferenceType.Unknown);
      this.LoadPrinter(printerRef);
    }

    /// <summary>
    /// get a postage definition by name
    /// </summary>
    /// <param name="postageDefinitionName"></param>
    public void DefinePostageDefinitionByName(string postageDefinitionName)
    {
      // Each call replaces the stored manager. It is initialized with the process manager before
      // the load call.
      this.fPostageDefinition = new PostageDefinitionManager();
      this.fPostageDefinition.InitializeComponent(this.fExecutionContext.ProcessManager);
      this.fPostageDefinition.LoadObjectByName(postageDefinitionName, CommonTypes.IxleRenObjectType.PostageDefinition);
    }

    /// <summary>
    /// get a postage definition by oid
    /// </summary>
    /// <param name="postageDefinitionOId"></param>
    public void DefinePostageDefinitionByOId(string postageDefinitionOId)
    {
      // Same order as the by-name variant: create, initialize, then load by OId.
      this.fPostageDefinition = new PostageDefinitionManager();
      this.fPostageDefinition.InitializeComponent(this.fExecutionContext.ProcessManager);
      this.fPostageDefinition.LoadObjectByObjectId(postageDefinitionOId);
    }

    /// <summary>
    /// enumerate all envelopes, which are generated by a stack
    /// </summary>
    /// <returns></returns>
    public OdinTypes.IOdinEnvelope EnumEnvelopes()
    {
      // A printer is required. The postage definition may still be null and is passed on as it is.
      if (fPrinterItem == null)
        throw new OdinRuntimeException("OdinFilter", "NoPrinterDefined", SR.PrinterNotDefined);

      // Name, OId and type of the loaded printer are copied into a new reference for the envelope
      // creator.
      OdinTypes.RepositoryReference printerReference = new OdinTypes.RepositoryReference();
      printerReference.ItemLabel = fPrinterItem.ObjectName;
      printerReference.ItemOId = fPrinterItem.ObjectId;
      printerReference.ItemType = fPrinterItem.ObjectType;

      // A new creator is returned on each call.
      return new OdinEnvelopeCreator(fExecutionContext.ProcessManager, fDbAlias, fPostageDefinition, printerReference);
    }

    /// <summary>
    /// generate runtime stack - entry to build up envelopes into a new stack
    /// </summary>
    /// <returns></returns>
    public OdinTypes.IOdinGenStackResult Gen_Stack(string updateParameter, string customStackColumns)
    {
      // Declared outside the try block so that the catch and finally blocks can roll back and
      // dispose.
      DBAccess db = null;

      // These checks on the statement run before any connection is opened, so a missing parameter
      // fails without starting a transaction.
      if (String.IsNullOrEmpty(UpdateSql))
        throw new OdinRuntimeException("OdinFilter", "MissingFilterParameter", SR.FilterParameterIsMissing("UPDATE_SQL"));

      // The statement is parsed once. The parameter objects found below are changed in place, and
      // SQLQry.Content and Params reflect those changes when the statement runs.
      SqlStatement SQLQry = new SqlStatement(UpdateSql);
      List<OdinTypes.StatementParameter> para = null;
      List<OdinTypes.StatementParameter> PrinterOIdParameter = null;
      List<OdinTypes.StatementParameter> PrinterNameParameter = null;
      List<OdinTypes.StatementParameter> PrinterTypeParameter = null;
      long StackId = 0;

      // The statement must contain at least one StackId parameter. Every occurrence is later
      // filled with the new stack id.
      para = SQLQry.FindAllParameterHavingName("StackId");

      if (para.Count == 0)
        throw new OdinRuntimeException("OdinFilter", "MissingStatementParameter",
          SR.StatementParameterIsMissing("StackId"));

      // If PrinterOId appears, PrinterName and PrinterType must appear too, and a printer must be
      // defined. Without PrinterOId, no printer is needed.
      PrinterOIdParameter = SQLQry.FindAllParameterHavingName("PrinterOId");

      if (PrinterOIdParameter.Count > 0)
      {
        PrinterNameParameter = SQLQry.FindAllParameterHavingName("PrinterName");

        if (PrinterNameParameter.Count == 0)
          throw new OdinRuntimeException("OdinFilter", "MissingStatementParameter",
            SR.PrinterNameParameterIsMissing);

        if (fPrinterItem == null)
          throw new OdinRuntimeException("OdinFilter", "NoPrinterDefined", SR.PrinterNotDefined);

        PrinterTypeParameter = SQLQry.FindAllParameterHavingName("PrinterType");

        if (PrinterTypeParameter.Count == 0)
          throw new OdinRuntimeException("OdinFilter", "MissingStatementParameter",
            SR.PrinterTypeParameterIsMissing);
      }

      try
      {
        // From here on, all database work runs in a single transaction.
        db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
        db.StartTransaction();

        // create a workspace entry for this new stack
        List<DbColumnInfo> lstStackColumns = new List<DbColumnInfo>();
        
        // These columns describe the new stack row that OdinStack.Create inserts.
        lstStackColumns.Add(new DbColumnInfo("ODS_PRIORITY", Priority));
        lstStackColumns.Add(new DbColumnInfo("ODS_HOLDTIME", HoldTime));
        lstStackColumns.Add(new DbColumnInfo("ODS_STACKTYPE", StackType));
        lstStackColumns.Add(new DbColumnInfo("ODS_FILTERNAME", FilterName));
        lstStackColumns.Add(new DbColumnInfo("ODS_MESSAGETEXT", MessageText));
        // set omr-typ to the stack
        lstStackColumns.Add(new DbColumnInfo("ODS_OMR_TYPE", OmrType));
        // stack-sql-object-statment
        lstStackColumns.Add(new DbColumnInfo("ODS_STACKOBJECTSQL", StackObjectSql));

        // stack-state
        IxleRen.Common.Types.OdinStackState stackState = (IxleRen.Common.Types.OdinStackState)this.StackState;

        // the stack type 99 (delete) is stored additionally as delete-state,
        // with this state the print server can detect the stack to delete
        if (this.StackType == 99)
        {
          // For a delete stack, the state is forced to DeleteStack and the deletion time is set.
          // With the default HoldTime of 12, it is 12 hours from now in local time.
          stackState = IxleRen.Common.Types.OdinStackState.DeleteStack;
          lstStackColumns.Add(new DbColumnInfo("ODS_DELETE_AT", DateTime.Now.AddHours(this.HoldTime)));  
        }

        // additional custom stack columns
        if (!string.IsNullOrEmpty(customStackColumns))
        {
          // The custom text is split as comma text. Each entry adds a column named by the entry's
          // name, with its value as a string.
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, string.Format("OdinFilter.Gen_Stack: Parameter 'stackColumns': '{0}'", customStackColumns));

          StringList stackColumnAssignments = new StringList();
          stackColumnAssignments.CommaText = customStackColumns;

          for (int nColumn = 0; nColumn < stackColumnAssignments.Count; nColumn++)
          {
            string columnName = stackColumnAssignments.Names(nColumn);
            string columnValue = stackColumnAssignments.Values(columnName);

            TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, string.Format("OdinFilter.Gen_Stack: zusätzliche Stack-Spalte '{0}' = {1}", columnName, columnValue));
            lstStackColumns.Add(new DbColumnInfo(columnName, columnValue));
          }
        }

        // get user name of the current principal
        Security.Types.ICalvetroPrincipal principal = System.Threading.Thread.CurrentPrincipal as Security.Types.ICalvetroPrincipal;

        // The current thread principal must be an ICalvetroPrincipal. This is checked only after
        // the transaction has started, so a failure here rolls it back in the outer catch.
        if (principal == null)
          throw new InvalidOperationException(SR.ErrorGetUserName);

        // The UserId attribute is passed to OdinStack both as constructor argument and as the user
        // for Create.
        string user = principal.User.GetAttribute("UserId");

        // create odin stack bo		
        StackId = new OdinStack(this.fDbAlias, user).Create(db, stackState, user, System.DateTime.Now, lstStackColumns);
        // The new stack id comes from an insert inside the open transaction, so a later rollback
        // removes the stack row as well.
        TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: new Stack created");

        // replacing of parameters
        if (!string.IsNullOrEmpty(updateParameter))
        {
          // Each name in updateParameter must appear in the update statement, or
          // InvalidOperationException rolls everything back. Every occurrence of the name gets the
          // value as its text.
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: replacing parameters in Update-Sql...", UpdateSql);
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, string.Format("OdinFilter.Gen_Stack: updateParameter = '{0}'", updateParameter));

          StringList varAssignments = new StringList();
          varAssignments.CommaText = updateParameter;

          for (int nLine = 0; nLine < varAssignments.Count; nLine++)
          {
            string parName = varAssignments.Names(nLine);
            string parValue = varAssignments.Values(parName);

            // check if the parameter is located in the Update-Sql Script
            List<OdinTypes.StatementParameter> lstPara = SQLQry.FindAllParameterHavingName(parName);

            if (lstPara.Count == 0)
              throw new InvalidOperationException(SR.UpdateParameterIsMissingInStatement(parName));

            for (int curLine = 0; curLine < lstPara.Count; curLine++)
            {
              lstPara[curLine].Text = parValue;
            }
          }
        }
        else
        {
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: updateParameter is empty", updateParameter);
        }

        // StackId is filled after the update parameters, so a StackId entry in updateParameter is
        // overwritten with the new id.
        for (int i = 0; i < para.Count; i++)
        {
          para[i].Text = StackId.ToString();
        }

        // set the printer informations if requested
        if (PrinterOIdParameter.Count > 0)
        {
          // The printer parameters are assigned through Value, while the parameters above are
          // assigned through Text.
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: setting printer-infos into update command");

          for (int i = 0; i < PrinterOIdParameter.Count; i++)
          {
            PrinterOIdParameter[i].Value = fPrinterItem.ObjectId;
          }

          for (int i = 0; i < PrinterNameParameter.Count; i++)
          {
            PrinterNameParameter[i].Value = fPrinterItem.ObjectName;
          }

          for (int i = 0; i < PrinterTypeParameter.Count; i++)
          {
            // The repository object type is converted to an Odin printer type, and the number of
            // that enum value is passed as a string.
            PrinterTypeParameter[i].Value = ((Int32) OdinTypes.OdinPrinterTypeConverter.ConvertCalvetroObjectTypeToOdinPrinterType(fPrinterItem.ObjectType)).ToString();
          }
        }

        // assigning envelopes to new stack
        int count = 0;

        // The update statement assigns records to the new stack, and its affected-row count
        // decides what happens next.
        TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: executing a update-sql-command...", SQLQry.Content);

        try
        {
          // On failure, the prepared command is traced at error level with event id 112 if one
          // exists. The exception is then rethrown to the outer catch, which rolls back.
          count = db.ExecuteSql(SQLQry.Content, SQLQry.Params.ToArray());
        }
        catch
        {
          if (db.DBCommand != null)
            TraceSource.TraceData(System.Diagnostics.TraceEventType.Error, 112, DatabaseUtil.DumpCommand(db.DBCommand));

          throw;
        }

        // If no row was affected, the transaction is rolled back, which also removes the new stack
        // row, and the stack id is reset to 0.
        if (count > 0)
        {
          // If the statement mentions ODIN_ENVELOPE anywhere (case-insensitive), the affected rows
          // count as envelopes. For example, 40 rows set ODS_ENVELOPE_COUNT to 40, and the paper,
          // page and job totals are summed from the envelopes. Otherwise the count is stored as
          // ODS_JOB_COUNT.
          if (UpdateSql.IndexOf("ODIN_ENVELOPE", StringComparison.CurrentCultureIgnoreCase) != -1)
          {
            TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: update on envelope table");

            SqlStatement SQLQry2 = new SqlStatement("Update ODIN_STACK Set ODS_PAPER_COUNT = (Select Sum(ODE_PAPER_COUNT) From ODIN_ENVELOPE Where ODE_STACK_ID = :StackId), ODS_PAGE_COUNT =  (Select Sum(ODE_PAGE_COUNT) From ODIN_ENVELOPE Where ODE_STACK_ID = :StackId), ODS_ENVELOPE_COUNT = :EnvCount, ODS_JOB_COUNT = (Select Sum(ODE_JOB_COUNT) From ODIN_ENVELOPE Where ODE_STACK_ID = :StackId) Where ODS_ID = :StackId");

            para = SQLQry2.FindAllParameterHavingName("StackId");

            for (int i = 0; i < para.Count; i++)
            {
              para[i].Text = StackId.ToString();
            }

            // Only the first EnvCount parameter is looked up; the statement above contains it
            // once.
            OdinTypes.DBParameter dbParCount = SQLQry2.FindFirstParameterHavingName("EnvCount");
            dbParCount.Text = count.ToString();

            db.ExecuteSql(SQLQry2.Content, SQLQry2.Params.ToArray());
          }
          else
          {
            TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: update on job table");

            List<DbColumnInfo> lstStackUpdateColumns = new List<DbColumnInfo>();

            lstStackUpdateColumns.Add(new DbColumnInfo("ODS_JOB_COUNT", count));
            db.ExecuteUpdate("ODIN_STACK", lstStackUpdateColumns, new DbColumnInfo("ODS_ID", StackId));
          }

          // The commit comes after the stack totals are written, so the stack row and its counts
          // are committed together.
          db.CommitTransaction();
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: commit");
        }
        else
        {
          db.RollbackTransaction();
          StackId = 0;
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: rollback cause update assigned no records to stack");
        }

        // create result-object
        OdinGenStackResult genStackResult = new OdinGenStackResult();
        // The count is reported even when it is 0, and in that case NewStackId is an empty string.
        genStackResult.UpdatedRecordCount = count;

        if (StackId > 0)
          genStackResult.NewStackId = StackId.ToString();
        else
          genStackResult.NewStackId = string.Empty;

        return genStackResult;
      }
      catch
      {
        // Any exception after the connection was opened rolls back, and the exception is then
        // rethrown.
        if (db != null)
        {
          db.RollbackTransaction();
          TraceSource.TraceData(System.Diagnostics.TraceEventType.Verbose, 10, "OdinFilter.Gen_Stack: rollback");
        }

        throw;
      }
      finally
      {
        // The database object is disposed on every path, including success, rollback and failure.
        if (db != null)
        {
          db.Dispose();
          db = null;
        }
      }
    }
    
    /// <summary>
    /// runs a filter script, which must be defined before
    /// </summary>
    /// <param name="filterScriptName">name of the script</param>
    public void RunFilter(string filterScriptName)
    {
      // The script is run by the execution context passed to the constructor.
      fExecutionContext.ExecuteFilterScript(filterScriptName);
    }

    /// <summary>
    /// return this object
    /// </summary>
    public OdinTypes.IOdinFilter Filter
    {
      // Returns this instance, so the component context and filter interfaces share the same
      // state.
      get { return this; }
    }
    #endregion

    #region Implementation of IDisposable

    /// <summary>
    /// Disposes this object.
    /// </summary>
    public void Dispose()
    {
      // Only the postage definition manager is released. The printer item, alias and execution
      // context are left alone.
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the object.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Set to null after disposing, so a second Dispose call skips it.
        if (fPostageDefinition != null)
        {
          fPostageDefinition.Dispose();
          fPostageDefinition = null;
        }
      }
    }
    #endregion
     
     #region members
    /// <summary>
    /// Used to open the database connection, create the stack, build the envelope creator, and
    /// answer DBALIAS_NAME.
    /// </summary>
    private OdinTypes.DatabaseAlias fDbAlias;
    /// <summary>
    /// Null until DefinePrinterByName or DefinePrinterByOId succeeds.
    /// </summary>
    private OdinTypes.RepositoryItem fPrinterItem;
    /// <summary>
    /// Created by the DefinePostageDefinition methods and disposed in Dispose.
    /// </summary>
    private PostageDefinitionManager fPostageDefinition;
    /// <summary>
    /// Supplies the process manager and the script execution.
    /// </summary>
    private IOdinFilterExecutionContext fExecutionContext;
    private short fPriority;
    private int fHoldTime;
    private byte fStackType;
    private byte fStackState;
    private string fUpdateSql;
    private string fOmrType;
    private string fStackObjectSql;
    private string fFilterName;
    private string fMessageText;
     #endregion
  }
}
