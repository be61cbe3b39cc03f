/*
 * Wraps an object and reaches its methods and properties by name through Type.InvokeMember late
 * binding. The object is created from a COM ProgID, or from a type in the IxleRen.Monalisa
 * assembly whose name starts with "ML", or it is passed in ready-made. Before each call, any
 * MonalisaVariable arguments are swapped for their native values or the objects they wrap. Named
 * parameters may end in ":R" or ":O" to mark them by-reference, and those names are handed back to
 * the caller. Dispose disposes the wrapped object if it is disposable and clears the stored type
 * and instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
  public class ComplexTypeWrapper : IDisposable
  {
    private Type fType;
    private object fServer;
    private string fClassName;
    private bool fDisposed;

    public string ClassName
    {
      get
      {
        return this.fClassName;
      }
      set
      {
        this.fClassName = value;
      }
    }

    public object ServerInstance
    {
      get
      {
        return this.fServer;
      }
      set
      {
        this.fServer = value;
      }
    }

    public ComplexTypeWrapper(string className)
    {
      // The ProgID lookup runs first, and the "ML" lookup runs only when it returns null. If both
      // fail, the constructor throws before any instance is created.
      this.fType = Type.GetTypeFromProgID(className);
      if (null == this.fType)
        this.fType = this.GetComplexTypeObject(className);
      if (null == this.fType)
        throw new InvalidOperationException(SR.ErrorCreateComplexType(className));
      this.fServer = Activator.CreateInstance(this.fType);
      this.fClassName = className;
      if (this.fServer == null)
        throw new InvalidOperationException(SR.OleObjectNotFound);
    }

    protected Type GetComplexTypeObject(string className)
    {
      // Example: "MLFoo" becomes "IxleRen.Monalisa.Extension.MLFoo, IxleRen.Monalisa". The prefix
      // test ignores case, so "mlFoo" also qualifies.
      if (className.StartsWith("ML", StringComparison.InvariantCultureIgnoreCase))
        return Type.GetType(string.Format("IxleRen.Monalisa.Extension.{0}, IxleRen.Monalisa", className));
      return null;
    }

    public ComplexTypeWrapper(object instance)
    {
      // ClassName here is the short name of the runtime type, not a ProgID.
      if (instance == null)
        throw new InvalidOperationException(SR.ObjectIsNull);
      this.fType = instance.GetType();
      this.fServer = instance;
      this.fClassName = this.fType.Name;
    }

    /// <summary>
    /// Rewrites elements of the caller's array in place, so the caller later sees unwrapped values.
    /// Elements that are not MonalisaVariable are left as they are.
    /// </summary>
    private static void CorrectValues(ref object[] values)
    {
      for (int index = 0; index < values.Length; ++index)
      {
        MonalisaVariable monalisaVariable = values[index] as MonalisaVariable;
        if (monalisaVariable != null)
        {
          if (monalisaVariable.ValueType == MonalisaVariableType.MVComplexType)
            values[index] = monalisaVariable.ComplexTypeValue.ServerInstance;
          else
            values[index] = monalisaVariable.NativeValue;
        }
      }
    }

    public object CallFunctionNamedParams(string memberName, ref object[] values, string[] paramNames, out string[] outParamNames)
    {
      outParamNames = null;
      ParameterModifier[] parameterModifierArray = null;
      string[] namedParameters;
      if (paramNames != null && paramNames.Length > 0)
      {
        // This is a single modifier with one flag per named parameter, and the flag marks that
        // position as by-reference.
        parameterModifierArray = new ParameterModifier[1]
        {
          new ParameterModifier(paramNames.Length)
        };
        namedParameters = new string[paramNames.Length];
        List<string> byRefNames = new List<string>();
        string paramName;
        int index;
        for (index = 0; index < paramNames.Length; ++index)
        {
          paramName = paramNames[index];
          // Example: "count:r" splits into "count" and "R". Its position is flagged by-reference,
          // "count:r" goes into outParamNames, and "count" is the name passed on. Any other suffix
          // is dropped without setting the flag.
          if (paramName.IndexOf(':') > -1)
          {
            string[] nameParts = paramName.Split(':');
            string suffix = nameParts[1].ToUpper(CultureInfo.InvariantCulture);
            if (suffix == "R" || suffix == "O")
            {
              parameterModifierArray[0][index] = true;
              byRefNames.Add(paramName);
            }
            paramName = nameParts[0];
          }
          namedParameters[index] = paramName;
        }
        // The returned names keep their suffixes, matching what the caller supplied.
        outParamNames = byRefNames.ToArray();
      }
      else
        namedParameters = paramNames;
      if (values != null)
        ComplexTypeWrapper.CorrectValues(ref values);
      // Values is passed by ref so that by-reference results InvokeMember writes into the array
      // reach the caller.
      return this.fType.InvokeMember(memberName, BindingFlags.InvokeMethod, null, this.fServer, values, parameterModifierArray, null, namedParameters);
    }

    public object CallFunction(string memberName, object[] values)
    {
      string[] outParamNames = null;
      return this.CallFunctionNamedParams(memberName, ref values, null, out outParamNames);
    }

    public object CallFunction(string memberName)
    {
      object[] values = null;
      string[] outParamNames = null;
      return this.CallFunctionNamedParams(memberName, ref values, null, out outParamNames);
    }

    public object GetMemberValue(string memberName)
    {
      // Both flags are set, so a field or a property of this name is read, with no arguments.
      return this.fType.InvokeMember(memberName, BindingFlags.GetField | BindingFlags.GetProperty, null, this.fServer, new object[0], CultureInfo.InvariantCulture);
    }

    public void SetMemberValue(string memberName, object value)
    {
      // Only property setters are targeted, not fields.
      this.fType.InvokeMember(memberName, BindingFlags.SetProperty, null, this.fServer, new object[1]
      {
        value
      }, CultureInfo.InvariantCulture);
    }

    public MonalisaVariable this[string propertyName]
    {
      get
      {
        // Each read builds a fresh MonalisaVariable around the raw value.
        return new MonalisaVariable(this.GetMemberValue(propertyName));
      }
      set
      {
        if (value == null)
          throw new InvalidOperationException(SR.MonalisaVariableNullRefError);
        // A complex value is unwrapped to its inner server object, so the target receives that
        // object rather than the wrapper.
        if (value.ValueType == MonalisaVariableType.MVComplexType)
          this.SetMemberValue(propertyName, ((ComplexTypeWrapper) value.GetNativeValue()).ServerInstance);
        else
          this.SetMemberValue(propertyName, value.GetNativeValue());
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls skip cleanup, and the wrapped object is disposed only on the path from
    /// Dispose().
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!this.fDisposed)
      {
        if (disposing)
          DisposeUtil.DisposeIfDisposable(this.fServer);
        this.fType = null;
        this.fServer = null;
      }
      this.fDisposed = true;
    }
  }
}
