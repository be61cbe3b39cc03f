using System;
using System.Collections.Generic;
using System.Collections;

using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// ObjectHost with a Enumeration Interface
  /// </summary>
  public class CalvetroEnumerationHost : EnumerationHost<IxleRenAbstractObject>
  {
    /// <summary>
    /// Internal variable.
    /// Holds TreeEnumerator
    /// </summary>
    private CalvetroObjectTreeEnumerator fTreeEnumerator = null;

    /// <summary>
    /// Internal variable.
    /// </summary>
    private IxleRenObjectType[] fExpectedTypes = null;

    // instances are created by GetEnumerationHost
    protected CalvetroEnumerationHost() : base()
    {
    }

    /// <summary>
    /// Don't enumerate children. But process any additional children in the 
    /// case of the loopTypes. In general should be done only be subclass is loopdetection.
    /// </summary>
    /// <remarks>
    /// Is only valid within the scope of a foreach loop valid.
    /// </remarks>
    public bool SkipChildren
    {
      get
      {
        // Throws if used before GetEnumerationHost has set the tree enumerator.
        return (fTreeEnumerator.TreatNextChildCollection == false);
      }
      set
      {
        // The setting only affects the object the enumeration is currently on. GotoNextObject sets
        // the flag back to true after every step.
        fTreeEnumerator.TreatNextChildCollection = (value == false);
      }
    }

    /// <summary>
    /// Check if object is expected object type.
    /// </summary>
    /// <param name="testObject"></param>
    /// <returns></returns>
    private bool IgnoreObject(IxleRenAbstractObject testObject)
    {
      // A null or empty type list lets every object through.
      if ((fExpectedTypes == null) || (fExpectedTypes.Length == 0))
      {
        return false;
      }
      foreach (IxleRenObjectType objectType in fExpectedTypes)
      {
        if (objectType == testObject.ObjectType)
        {
          return false;
        }
      }
      // The object is skipped when its type matches none of the expected types.
      return true;
    }

    /// <summary>
    /// Create Enumeration Host for selected Object.
    /// </summary>
    /// <remarks>
    /// In empty expectedTypes are submitted then any changes in properties or hasTextChanged is not possible.
    /// </remarks>
    /// <param name="rootObject"></param>
    /// <param name="expectedTypes"></param>
    /// <returns></returns>
    public static CalvetroEnumerationHost GetEnumerationHost(IxleRenAbstractObject rootObject, params IxleRenObjectType[] expectedTypes)
    {
      // This is the only place the tree enumerator and the hosted enumerator are wired together,
      // which is why the constructor is protected.
      CalvetroEnumerationHost returnValue = new CalvetroEnumerationHost();
      returnValue.fTreeEnumerator = new CalvetroObjectTreeEnumerator();
      // The enumerator works lazily, so the root is checked for child support on the first
      // MoveNext, not here.
      returnValue.fHostedEnumerator = returnValue.fTreeEnumerator.CalvetroObjects(rootObject).GetEnumerator();
      returnValue.fExpectedTypes = expectedTypes;
      return returnValue;
    }

    /// <summary>
    /// Incfrements iterator.
    /// </summary>
    /// <returns></returns>
    public override bool MoveNext()
    {
      bool returnValue = base.MoveNext();
      // Current is read before the result is checked, so IgnoreObject also runs on the value left
      // after the end of the sequence.
      while (IgnoreObject(this.Current) && returnValue)
      {
        returnValue = base.MoveNext();
      }
      return returnValue;
    }

  }


  #region TreeNavigation

  /// <summary>
  /// Enumerateshierachically the tree of calvetro objects depthfirst. 
  /// </summary>
  public class CalvetroObjectTreeEnumerator
  {

    /// <summary>
    /// Events that repoert about the traversal state.
    /// </summary>
    public event TreeWalkerDelegate OnOpenObject;

    /// <summary>
    /// Raised when the walk leaves an object, after the object itself and any of its children have
    /// been visited.
    /// </summary>
    public event TreeWalkerDelegate OnCloseObject;

    /// <summary>
    /// Hierarchies loop types additional tp supports children.
    /// </summary>
    private List<IxleRenObjectType> fLoopTypes = null;

    /// <summary>
    /// Internal class-varibale to control weather children of the next object subsequent call
    /// to enumerate function will be processed.
    /// </summary>
    private bool fTreatNextChildCollection;

    /// <summary>
    /// The root object as given by start parameter.
    /// </summary>
    private IxleRenAbstractObject fRootObject = null;

    /// <summary>
    /// Sets or gets the iterators's transition to child nodes.
    /// </summary>
    public bool TreatNextChildCollection
    {
      get
      {
        return fTreatNextChildCollection;
      }
      set
      {
        fTreatNextChildCollection = value;
      }
    }

    /// <summary>
    /// Sets or gets the very special nodetypes which are loop types
    /// </summary>
    public List<IxleRenObjectType> LoopTypes
    {
      // Filled in place by callers. A loop-type object is closed and reopened instead of being
      // left behind.
      get
      {
        if (fLoopTypes == null)
        {
          fLoopTypes = new List<IxleRenObjectType>();
        }
        return fLoopTypes;
      }
    }

    /// <summary>
    /// Enumaretes the calvetro Objects
    /// </summary>
    /// <param name="rootObject"></param>
    /// <param name="startObject">
    /// The node from  on hierarchical iteration will be started (again)
    /// </param>
    /// <returns>
    /// Calvetro object multienumeration
    /// </returns>
    public IEnumerable<IxleRenAbstractObject> CalvetroObjects(IxleRenAbstractObject rootObject, IxleRenAbstractObject startObject)
    {
      // The sequence ends when InitIteration or GotoNextObject returns null. CloseObject always
      // returns null, which is why its result can stand for the end.
      for (IxleRenAbstractObject currentObject = InitIteration(rootObject, startObject); (currentObject != null); currentObject = GotoNextObject(currentObject))
      {
        yield return currentObject;
      }
    }

    /// <summary>
    /// Enumaretes the calvetro Objects
    /// </summary>
    /// <param name="rootObject"></param>
    /// <returns>
    /// Calvetro object multienumeration
    /// </returns>
    public IEnumerable<IxleRenAbstractObject> CalvetroObjects(IxleRenAbstractObject rootObject)
    {
      return CalvetroObjects(rootObject, null);
    }

    /// <summary>
    /// Is calvetroObject a LoopType
    /// </summary>
    /// <param name="calvetroObject"></param>
    /// <returns></returns>
    private bool IsLoopType(IxleRenAbstractObject calvetroObject)
    {
      if ((fLoopTypes == null) || (calvetroObject == null))
      {
        return false;
      }
      return fLoopTypes.Contains(calvetroObject.ObjectType);
    }

    /// <summary>
    /// Determine next node in the logical tree
    /// </summary>
    /// <returns>
    /// null if there is no more node else a modusobject
    /// </returns>
    protected IxleRenAbstractObject GotoNextObject(IxleRenAbstractObject currentObject)
    {

      // Descending is skipped once when SkipChildren was set for the current object.
      if (fTreatNextChildCollection)
      {

        // go to any children if there for treatment
        if ((currentObject.SupportsChildren) && (currentObject.ChildCount > 0))
        {
          // Depth-first order: the first child comes before any sibling.
          IxleRenAbstractObject child = currentObject.GetChild(0);
          return OpenObject(child);
        }

        // should be closed and opened (once again) if is looptype
        if (IsLoopType(currentObject))
        {
          // The same object is reported again. If its state never changes, the walk keeps
          // repeating it.
          CloseObject(currentObject);
          return OpenObject(currentObject);
        }
      }

      // finally if you didnt't recognize tell parents and setup for the next command
      // NOTE A subsequent call could be done mable to enumerate the children of this node.
      CloseObject(currentObject);
      // The flag is reset here, so a skip request only covers one object.
      fTreatNextChildCollection = true;

      // stop iteration if root is reached again
      if (currentObject == fRootObject)
      {
        // Stops when the root itself was the current object, as in a restart from the root.
        return null;
      }

      IxleRenAbstractObject objectRunner;

      // ok let us take a look to next sibling if there is no any sibling then we go to any parent
      // object take any next parents siblink and so on
      objectRunner = currentObject.NextSibling;
      // A sibling of the root is never visited, because the root has already returned null above.
      if (objectRunner != null)
      {
        return OpenObject(objectRunner);
      }

      objectRunner = currentObject.Parent;
      // Climbs up, closing each ancestor, until an ancestor has a next sibling or the root is
      // reached.
      while (objectRunner != null)
      {
        // ok parent is closed
        CloseObject(objectRunner);

        if (IsLoopType(objectRunner))
        {
          // A loop-type ancestor is reopened and reported again, and its subtree is then walked
          // anew.
          return OpenObject(objectRunner);
        }

        // any possible to stop iteration?
        if (objectRunner == fRootObject)
        {
          return null;
        }

        // ok test wether any siblings 
        IxleRenAbstractObject testObject = objectRunner.NextSibling;
        if (testObject != null)
        {
          return OpenObject(testObject);
        }
        objectRunner = objectRunner.Parent;
      }
      return null;
    }

    /// <summary>
    /// Prepare iteration as well as used by derived classes. Should be calllen in function CalvetroObjects.
    /// </summary>
    /// <param name="rootObject"></param>
    /// <param name="startObject"></param>
    /// <returns></returns>
    protected IxleRenAbstractObject InitIteration(IxleRenAbstractObject rootObject, IxleRenAbstractObject startObject)
    {
      // setup of control values and do some checkings.
      fRootObject = rootObject;
      // Fields are reset on every call, so one enumerator instance must not drive two enumerations
      // at the same time.
      fTreatNextChildCollection = true;

      // An empty or leaf root is refused, because the walk needs a child collection.
      if ((rootObject == null) || (rootObject.SupportsChildren == false))
      {
        throw new InvalidOperationException(SR.IteratorMustSupportChildren);
      }

      // is logical that root objects be open
      if (startObject == null)
      {
        // The root is opened for the event receivers but is never yielded. The first reported node
        // is its first child.
        OpenObject(rootObject);
        // before any iteration the first child is the first node to report.
        if (rootObject.ChildCount > 0)
        {
          return OpenObject(rootObject.GetChild(0));
        }
        // if no child then iteration is done.
        else
        {
          // With no children the root is closed at once and null ends the enumeration.
          return CloseObject(rootObject);
        }
      }
      // handle open for restart
      else
      {
        // On a restart the start object is opened without opening the root. fRootObject still
        // bounds the walk.
        return OpenObject(startObject);
      }
    }

    /// <summary>
    /// Internal method to control to notify event receviers in all opening subsets of visitpatterns
    /// </summary>
    /// <param name="obj">Object wich one has been reached</param>
    /// <returns>Returns the object itself as same notification that variables were initialized correctly</returns>
    private IxleRenAbstractObject OpenObject(IxleRenAbstractObject obj)
    {
      // Receivers see objects in the order they are opened, which may be before the consumer gets
      // the value from the enumeration.
      if (OnOpenObject != null)
      {
        OnOpenObject(obj);
      }
      return obj;
    }

    /// <summary>
    /// Internal method to control to notify event receviers in all closing subsets of visitpatterns
    /// </summary>
    /// <param name="obj">Object wich one has been reached</param>
    /// <returns>Always null</returns>
    private IxleRenAbstractObject CloseObject(IxleRenAbstractObject obj)
    {
      if (OnCloseObject != null)
      {
        OnCloseObject(obj);
      }
      return null;
    }

  }
  #endregion


}
