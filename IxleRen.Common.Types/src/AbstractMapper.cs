using System;
using System.ComponentModel;
using System.Reflection;

namespace IxleRen.Common.Types {
  public abstract class AbstractMapper {
    public virtual bool IsCompileable {
      get {
        return true;
      }
    }

    public virtual string SimpleName {
      get {
        return "abstract";
      }
    }

    public virtual string DisplayName {
      get {
        return "abstract";
      }
    }

    public virtual string FullClassName {
      get {
        throw new NotImplementedException();
      }
    }

    public virtual string AssemblyName {
      get {
        throw new NotImplementedException();
      }
    }

    //Cache CLR-Type
    private Type fClassType;

    /// <summary>
    /// Resolves the type once and caches it, so later calls skip the assembly load. A null result
    /// is not cached, so it is resolved again each time.
    /// </summary>
    public Type GetClassType() {
      if (fClassType != null) {
        return fClassType;
      }

      // An empty or null AssemblyName yields null without touching FullClassName, whose base
      // getter throws.
      if (!string.IsNullOrEmpty(AssemblyName)) {
        // Assembly.Load throws if the assembly cannot be found. Only a derived class that
        // overrides both name properties gets past here.
        var assembly = Assembly.Load(AssemblyName);
        fClassType = assembly.GetType(FullClassName);
        return fClassType;
      }

      return null;
    }

    public virtual PropertyDescriptorCollection PropertyCollection {
      get {
        //must be overwritten in derived classes
        throw new NotImplementedException();
      }
    }

    public virtual IxleRenPropertyDescriptor GetPropertyDescriptorByAlias(string propertyAlias) {
      // PropertyCollection throws in the base class, so this lookup needs a derived class that
      // supplies the collection.
      foreach (PropertyDescriptor propertyDescriptor in PropertyCollection) {
        var descriptor = propertyDescriptor as IxleRenPropertyDescriptor;
        if (descriptor != null) {
          // The alias match ignores case, and the first match wins if two descriptors share an
          // alias.
          if (string.Compare(descriptor.Alias, propertyAlias, true) == 0) {
            return descriptor;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Mutates the descriptors passed in, stamping each with the mapper type before wrapping them
    /// in a read-only collection.
    /// </summary>
    protected static PropertyDescriptorCollection CreatePropertyDescriptorCollection(IxleRenPropertyDescriptor[] properties, Type mapperType) {
      // set type of the related mapper and editor presentation
      foreach (var descriptor in properties) {
        descriptor.MapperType = mapperType;

        // set specific editor presentation
        if (descriptor.Alias.CompareTo("description") == 0) {
          descriptor.SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
        }
      }
      return new PropertyDescriptorCollection(properties, true);
    }


    /// <summary>
    ///   Checks if the property with the given alias is valid.
    /// </summary>
    /// <param name = "alias"></param>
    /// <param name = "value"></param>
    /// <param name = "message"></param>
    /// <returns></returns>
    public ValidityCheckResult IsTextValueValid(string alias, string value, out string message) {
      // The default result means no regex is defined for the property, which is neither a pass nor
      // a fail.
      var result = ValidityCheckResult.NoRegExAvailable;
      message = string.Empty;
      if (string.IsNullOrEmpty(alias)) {
        throw new ArgumentNullException("alias");
      }
      if (value == null) {
        throw new ArgumentNullException("value");
      }

      // An unknown alias throws rather than returning Failed, so callers must pass a known alias.
      var propertyDescriptor = GetPropertyDescriptorByAlias(alias);
      if (propertyDescriptor == null) {
        throw new ArgumentException(SR.DescriptorNotFound);
      }

      if (propertyDescriptor.ValidFormatRegEx != null) {
        result = propertyDescriptor.IsValidInput(value) ? ValidityCheckResult.Ok : ValidityCheckResult.Failed;
        if (result == ValidityCheckResult.Failed) {
          message = propertyDescriptor.InvalidFormatMsg;
        }
      }
      return result;
    }


    // ATTENTION:
    // DO NOT CREATE THESE ARRAYS ON THE FLY. THESE ASSEMBLIES ARE PLATFORM SPECIFIC 
    // (i.e. the GWF assemblies don't exist in SM)
    // 
    // So the assemblies to reference for the 
    //  - GWF mapper are in GwfMapper
    //  - IxleRen mapper are in IxleRenMapper
    protected virtual string[] GetAssembliesToReference() {
      // A new array is built on every call, so callers may change the result without affecting
      // later calls.
      return new[] { "IxleRen.Runtime.Foundation.dll", "IxleRen.Runtime.Types.dll", "IxleRen.Runtime.dll" };
    }

    public string[] AssembliesToReference {
      get {
        return GetAssembliesToReference();
      }
    }
  }
}
