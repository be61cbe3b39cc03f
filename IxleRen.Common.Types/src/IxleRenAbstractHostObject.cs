using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// Holds a root object and a flat list of every object added under it. The list can be rebuilt
  /// after Cleanup.
  /// </summary>
  public abstract class IxleRenAbstractHostObject : IDisposable
  {

    /// <summary>
    /// Hilfsvariable zum Feststellen, ob dieses Objekt bereits freigegeben wurde.
    /// </summary>
    private bool fIsDisposed = false;

    /// <summary>
    /// Gibt an, ob das IxleRenAbstractHostObject freigegeben wurde.
    /// </summary>
    protected bool IsDisposed
    {
      get 
      {
        return fIsDisposed; 
      }
    }

    /// <summary>
    /// Das verwaltete Dokument.
    /// </summary>
    private IxleRenAbstractObject fRootObject = null;

    /// <summary>
    /// Diese Funktion prüft, ob das Objekt noch nicht disponiert wurde und löst gegebenenfalls eine ObjectDisposedExcetion aus.
    /// </summary>
    protected void VerifyUndisposed()
    {
      if (fIsDisposed)
      {
        // Reports the runtime type's name, so derived hosts appear under their own name.
        throw new ObjectDisposedException(this.GetType().Name);
      }
    }

    /// <summary>
    /// Eine gefilterte Liste der dieser Host objekte
    /// </summary>
    public ReadOnlyCollection<IxleRenAbstractObject> ObjectDictionary
    {
      get
      {
        // Throws after Cleanup, because the list is then set to null.
        return fObjectDictionary.AsReadOnly();
      }
    }

    /// <summary>
    /// Gibt das Root-Objekt des Hosts zurück oder setzt es. 
    /// </summary>
    /// <remarks>
    /// Das Root-Objekt muss Kindobjekte unterstützen.
    /// </remarks>
    public IxleRenAbstractObject RootObject
    {
      get 
      {
        return fRootObject; 
      }

      set
      {
        // Null is allowed so the host can be emptied. Any other root must support children.
        if(value != null && !value.SupportsChildren)
        {
          throw new InvalidOperationException(SR.RootMustSupportChildren);
        }
        fRootObject = value;
      }
    }

    /// <summary>
    /// Objekt freigeben. Setzt dieses auf tot.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Cleanup(bool disposing)
    {
      // Also called from the finalizer with disposing false, so it must only touch managed fields
      // that this class owns.
      this.fRootObject = null;
      if (fObjectDictionary != null)
      {
        // explicit clearing of the list is necessary because of root Document
        fObjectDictionary.Clear();
        fObjectDictionary = null;
      }
    }
 
    /// <summary>
    /// Abstrakter Destructor
    /// </summary>
    ~IxleRenAbstractHostObject()
    {
      // Runs only when Dispose was never called, because Dispose suppresses finalization.
      Cleanup(false);
    }

    /// <summary>
    /// Variable für die Objektdictionary
    /// </summary>
    protected List<IxleRenAbstractObject> fObjectDictionary = new List<IxleRenAbstractObject>();

    /// <summary>
    /// Sets a calvetro object to parent. 
    /// </summary>
    /// <remarks>
    /// Care also about all children and adds them to the dictionary too.
    /// Without a parent the object becomes the root object.
    /// </remarks>
    /// <param name="childObject">The calvetro object which should be set.</param>
    /// <param name="parentObject">The calvetro object which should be the parent.</param>
    /// <param name="position">Optional position within the parent's children.</param>
    public virtual void AddObject(IxleRenAbstractObject childObject, IxleRenAbstractObject parentObject, int? position)
    {
      VerifyUndisposed();

      if (childObject == null)
      {
        throw new System.NullReferenceException(SR.ObjectNotSpecified);
      }
      // Recreated if Cleanup set the list to null. Dispose still sets fIsDisposed, so
      // VerifyUndisposed throws before this point after a Dispose.
      if (fObjectDictionary == null)
      {
        fObjectDictionary = new List<IxleRenAbstractObject>();
      }
      // The list is not checked for duplicates, so adding the same object twice gives two entries.
      fObjectDictionary.Add(childObject);
      // add all children objects also to dictionary

      if (childObject.SupportsChildren)
      {
        // The whole subtree, not only the direct children, is added before the object is attached
        // to its parent.
        foreach (IxleRenAbstractObject grandchild in childObject.CalvetroObjects)
        {
          fObjectDictionary.Add(grandchild);
          AddObjectChildIterationHook(grandchild);
        }
      }
      if (parentObject == null)
      {
        // With no parent, the object replaces the root without going through the RootObject
        // setter, so child support is not checked.
        fRootObject = childObject;
      }
      else
      {
        parentObject.AddChild(childObject, position);
      }
    }

    /// <summary>
    /// Wird von der Add-Funktion für jedes Kindobjekt aufgerufen.
    /// </summary>
    /// <param name="childObject"></param>
    protected virtual void AddObjectChildIterationHook(IxleRenAbstractObject childObject)
    {
      // dummy implementation
    }

    /// <summary>
    /// Entfernt das Objekt aus seinem Parent bzw. als Root-Objekt
    /// und entfernt es samt Kindelementen aus der Dictionary.
    /// </summary>
    public virtual void RemoveObject(IxleRenAbstractObject childObject)
    {
      if (childObject == null)
      {
        throw new ArgumentNullException("childObject");
      }
      // An object without a parent can only be removed when it is the current root; anything else
      // is refused.
      if (childObject.Parent == null)
      {
        if (childObject == fRootObject)
        {
          fRootObject = null;
        }
        else
        {
          throw new InvalidOperationException(SR.ObjectWithoutParentMustBeRoot);
        }
      }
      else
      {
        childObject.Parent.RemoveChild(childObject);
      }
      // Only the first matching entry is removed from the list.
      fObjectDictionary.Remove(childObject);
      // remove any child the class hierarchically knows about childObject

      if (childObject.SupportsChildren)
      {
        // The subtree is still attached to the removed object, so it can be walked after the
        // detach.
        foreach (IxleRenAbstractObject grandchild in childObject.CalvetroObjects)
        {
          fObjectDictionary.Remove(grandchild);
          RemoveObjectChildIterationHook(grandchild);
        }
      }
    }

    /// <summary>
    /// Overridable hook called by RemoveObject for each child object.
    /// </summary>
    /// <param name="childObject"></param>
    protected virtual void RemoveObjectChildIterationHook(IxleRenAbstractObject childObject)
    {
      // dummy implementation
    }

    /// <summary>
    /// Virtuelle Methode zum Initialisieren des Dokuments mit vordefinierten Daten.
    /// </summary>
    virtual public void Initialize()
    {
    }

    /// <summary>
    /// Thread sicher die Methoden aus IDisponsable beachtet auch das nur kontrolliiert
    /// </summary>
    public void Dispose()
    {
      // Locks on the instance itself, so Dispose and Cleanup run at most once even when several
      // threads call it.
      lock (this)
      {
        if (!fIsDisposed)
        {
          Cleanup(true);
          fIsDisposed = true;
          System.GC.SuppressFinalize(this);
        }
      }
    }


  }
}
