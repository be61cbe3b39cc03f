using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;

using IxleRen.Common.Utils;


namespace IxleRen.Common.Types
{
  /// <summary>
  /// A Calvetro Object is example does hold best oracle type objects. Especially in already known types and there
  /// implmenentation.
  /// </summary> 
  [Serializable] 
  public abstract class IxleRenAbstractObject
  {
    /// <summary>
    /// Speichert den Objektnamen.
    /// </summary>
    private string fObjectName;
    /// <summary>
    /// Speichert das Parent-Objekt.
    /// </summary>
    private IxleRenAbstractObject fParent;
    /// <summary>
    /// Speichert alle Kinderlemente der Struktur.
    /// </summary>
    private List<IxleRenAbstractObject> fChildren;

    /// <summary>
    /// Legt Typ des aktuellen Calvetro-Objekts fest. Muss in Ableitung implementiert werden.
    /// </summary>
    public abstract IxleRenObjectType ObjectType { get; }

    /// <summary>
    /// Initialisiert eine neue Instanz der IxleRenAbstractObject-Klasse.
    /// </summary>
    public IxleRenAbstractObject()
    {
      fObjectName = String.Empty;
    }

	  /// <summary>
    /// Liefert true, wenn Subobjekte vom aktuellen Objekt erlaubt sind.
    /// </summary>
    /// <returns></returns>
    public virtual bool SupportsChildren
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Name des Calvetro-Objekts festlegen oder abfragen.
    /// </summary>
    public virtual string ObjectName
    {
      get 
      { 
        return fObjectName; 
      }
      set 
      { 
        fObjectName = value;
      }
    }

    /// <summary>
    /// ChildId des Calvetro-Objekts festlegen oder abfragen.
    /// </summary>
    public virtual string ChildId
    {
      get
      { 
        return String.Empty; 
      }
      set
      {
      }
    }

    /// <summary>
    /// Das Parent-Calvetro-Objekt festlegen oder abfragen.
    /// </summary>
    public IxleRenAbstractObject Parent
    {
      get 
      { 
        return fParent; 
      }
      set 
      { 
        fParent = value;
      }
    }

    /// <summary>
    /// Das Root-Calvetro-Objekt abfragen.
    /// </summary>
    public IxleRenAbstractObject RootObject
    {
      get
      {
        IxleRenAbstractObject root = this;
        while(root.Parent != null)
        {
          root = root.Parent;
        }
        return root;
      }
    }

    /// <summary>
    /// Sammlung aller Kinderlemente.
    /// </summary>
    public ReadOnlyCollection<IxleRenAbstractObject> Children
    {
      get
      {
        VerifyChildCollection();
        return fChildren.AsReadOnly();
      }
    }

    /// <summary>
    /// Erzeugt einen Aufzähler über die direkten Kindelemente des aktuellen Calvetro-Objekts.
    /// </summary>
    /// <returns>Ein neues Aufzähler-Objekt</returns>
    public virtual IEnumerator<IxleRenAbstractObject> GetEnumerator()
    {
      
      // Objects whose collection has not been created yet, including leaves, give an empty
      // enumeration instead of throwing.
      if (fChildren == null)
      {
        yield break;
      } 
      foreach (IxleRenAbstractObject child in fChildren)
      {
        yield return child;
      }
    }

    /// <summary>
    /// Liefert einen Enumerator für das Objekt in denen Childrenfunktionen genutzt werden können.
    /// </summary>
    public IEnumerable<IxleRenAbstractObject> CalvetroObjects
    {
      get
      {
        // Starts a new walker on each call. Every enumeration goes through descendants only, never
        // this object, and throws for leaves.
        return new CalvetroObjectTreeEnumerator().CalvetroObjects(this);
      }
    }

    /// <summary>
    /// Ermittelt das nächste Geschwisterobjekt anhand des globalen Parents.
    /// </summary>
    /// <returns>Gibt bei erfolg ein IxleRenAbstractObject zurück ansonsten null.</returns>
    public IxleRenAbstractObject NextSibling
    {
      get
      {
        if (fParent == null)
        {
          return null;
        }
        // Position is an IndexOf on the parent's list, so each sibling step costs linear time.
        int childIndex = Position + 1;
        if (childIndex < fParent.ChildCount)
        {
          return (fParent.GetChild(childIndex));
        }
        return null;
      }
    }

    /// <summary>
    /// Das vorige Geschwister-Objekt anhand des globalen Parents abfragen.
    /// </summary>
    /// <returns>Gibt ein Calvetro-Objekef als Element zurück ansonsten null.</returns>
    public IxleRenAbstractObject PrevSibling
    {
      get
      {
        if (fParent == null)
        {
          return null;
        }
        // Position is -1 when the parent does not contain this object.
        if (Position <= 0)
        {
          return null;
        }
        int childIndex = Position - 1;
        return fParent.GetChild(childIndex);
      }
    }

    /// <summary>
    /// Sucht ein Kind und gibt dessen Position als Ergebnis zurück.
    /// </summary>
    /// <param name="child"></param>
    /// <returns></returns>
    public virtual int GetChildsPosition(IxleRenAbstractObject child)
    {
      // Throws on a leaf that never created its collection.
      return fChildren.IndexOf(child);
    }

    /// <summary>
    /// Position des Calvetro-Objekts in der Struktur zurückgeben.
    /// </summary>
    public virtual int Position
    {
      get
      {
        if (fParent == null)
        {
          return -1;
        }
        return fParent.GetChildsPosition(this);
      }
    }

    /// <summary>
    /// Liefert ein Kind zurück
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject GetChild(int index)
    {
      VerifyChildCollection();
      // An index outside the range throws ArgumentOutOfRangeException from the list.
      return fChildren[index];
    }

    /// <summary>
    /// Liefert ein nach Namen aufgelöstes Kind zurück.
    /// </summary>
    /// <param name="objectName"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject GetChild(string objectName)
    {
      VerifyChildCollection();
      return fChildren.Find(delegate(IxleRenAbstractObject obj)
      {
        // Names are compared without regard to case. The first match in child order wins.
        return String.Compare(objectName, obj.ObjectName, true) == 0;
      });
    }

    /// <summary>
    /// Liefert ein nach ChildId aufgelöstes Kind zurück.
    /// </summary>
    /// <param name="childId"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject GetChildByChildId(string childId)
    {
      VerifyChildCollection();
      return fChildren.Find(delegate(IxleRenAbstractObject obj)
      {
        return String.Compare(childId, obj.ChildId, true) == 0;
      });
    }

    /// <summary>
    /// Sucht ein Kindelement mit bestimmten Namen und Typ.
    /// </summary>
    /// <param name="objectName"></param>
    /// <param name="objectType"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject GetChild(string objectName, IxleRenObjectType objectType)
    {
      VerifyChildCollection();
      return fChildren.Find(delegate(IxleRenAbstractObject obj)
      {
        return String.Compare(objectName, obj.ObjectName, true) == 0 && obj.ObjectType == objectType;
      });
    }

    /// <summary>
    /// Sucht das Kindelement im Baum.
    /// </summary>
    /// <param name="match"></param>
    /// <returns></returns>
    public IxleRenAbstractObject FindObjectInTree(Predicate<IxleRenAbstractObject> match)
    {
      // Checks each child before its subtree, and searches depth-first. The object itself is never
      // tested.
      VerifyChildCollection();
      foreach (IxleRenAbstractObject child in fChildren)
      {
        if (match(child))
        {
          return child;
        }
        else if (child.SupportsChildren)
        {
          IxleRenAbstractObject result = child.FindObjectInTree(match);
          if (result != null)
          {
            return result;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Sucht das Kindelement im Baum.
    /// </summary>
    /// <param name="objectName"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject FindObjectInTree(string objectName)
    {
      return FindObjectInTree(delegate(IxleRenAbstractObject childObject)
      {
        return String.Compare(childObject.ObjectName, objectName, true) == 0;
      });
    }

    /// <summary>
    /// Sucht das Kindelement im Baum.
    /// </summary>
    /// <param name="objectName"></param>
    /// <param name="objectType"></param>
    /// <returns></returns>
    public virtual IxleRenAbstractObject FindObjectInTree(string objectName, IxleRenObjectType objectType)
    {
      return FindObjectInTree(delegate(IxleRenAbstractObject childObject)
      {
        return String.Compare(childObject.ObjectName, objectName, true) == 0 && childObject.ObjectType == objectType;
      });
    }

    /// <summary>
    /// Anzahl der Kinderelemente abfragen.
    /// </summary>
    public virtual int ChildCount
    {
      get
      {
        VerifyChildCollection();
        return fChildren.Count;
      }
    }

    /// <summary>
    /// Weist ein neues Kind der Kindersammlung hinzu, optional auch an einer bestimmten Position.
    /// </summary>
    /// <param name="childObject"></param>
    /// <param name="position"></param>
    public virtual void AddChild(IxleRenAbstractObject childObject, int? position)
    {
      VerifyChildCollection();
      // The parent is set before insertion and is not removed from any previous parent, so the
      // caller must detach first.
      childObject.Parent = this;
      if (position.HasValue)
      {
        // Positions past the end append the child. A negative position makes Insert throw.
        if (position.Value > fChildren.Count)
        {
          fChildren.Add(childObject);
        }
        else
        {
          fChildren.Insert(position.Value, childObject);
        }
      }
      else
      {
        fChildren.Add(childObject);
      }
    }

    /// <summary>
    /// Weist ein neues Kind der Kindersammlung hinzu , ohne die Einfügeposition zu bestimmen.
    /// </summary>
    /// <param name="childObject"></param>
    public virtual void AddChild(IxleRenAbstractObject childObject)
    {
      AddChild(childObject, null);
    }


    /// <summary>
    /// Entfernt ein bestimmtes Kind aus der Kindersammlung.
    /// </summary>
    /// <param name="childObject"></param>
    public virtual bool RemoveChild(IxleRenAbstractObject childObject)
    {
      VerifyChildCollection();
      bool result = fChildren.Remove(childObject);
      if (result)
      {
        // The parent is only cleared when the object was actually in this list.
        childObject.Parent = null;
      }
      return result;
    }
 
    /// <summary>
    /// Prüft, ob die Sammlung der Kindelemente angelegt wurde und legt sie an oder löst gegebenenfalls eine Ausnahme aus.
    /// </summary>
    protected virtual void VerifyChildCollection()
    {
      if (fChildren == null)
      {
        // The list is created lazily on first access. Leaves throw instead of getting a list.
        if (this.SupportsChildren)
        {
          fChildren = new List<IxleRenAbstractObject>();
        }
        else
        {
          throw new System.Exception(SR.ChildrenNotSupported(this.GetType().Name));
        }
      }
    }

    /// <summary>
    /// Sucht das Kindelement im Baum anhand des Childidpath.
    /// </summary>
    /// <param name="childIdPath"></param>
    /// <returns></returns>
    public IxleRenAbstractObject FindObjectInTreeHavingChildIdPath(string childIdPath)
    {
      VerifyChildCollection();
      // Only the first character of the separator is used to split. An ID that contains "_" will
      // not match.
      string[] childIdPathSegment = childIdPath.Split(new char[] { fConst_ChildIdPathSeparator[0] });
      IxleRenAbstractObject result = null;
      IxleRenAbstractObject currentChild = this;

      foreach (string subPath in childIdPathSegment)
      {
        // Segments that fail to resolve are skipped, so the result is the match for the last
        // segment, or null if that one failed.
        result = currentChild.GetChildByChildId(subPath);
        if (result != null)
        {
          currentChild = result;
        }
      }
      if (result == null)
      {
        // Fallback for a single ID: a search of the whole subtree where the last match in
        // depth-first order wins. This match is case-sensitive, unlike GetChildByChildId.
        if (childIdPathSegment.Length == 1)
        {
          currentChild = this;
          string searchId = childIdPathSegment[0];
          foreach (IxleRenAbstractObject child in currentChild.CalvetroObjects)
          {
            if (String.Compare(searchId, child.ChildId) == 0)
            {
              result = child;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Liefert die ChildIdPaths als Array the path wird aufrufend auf objekt bis zum root aufgespannt
    /// </summary>
    public virtual string[] ChildIdPathAsArray
    {
      get
      {
        List<string> path = new List<string>();
        IxleRenAbstractObject currentChild = this;


        // The root's own ChildId is never part of the path. An object without a parent gives an
        // empty array.
        while (currentChild != null && currentChild.Parent != null)
        {
          if (currentChild == this)
          {
            // This object's ID is added first and ancestors are inserted before it. For a path
            // root/a/b, called on b, the array is {a, b}.
            path.Add(currentChild.ChildId);
          }
          else
          {
            path.Insert(0, currentChild.ChildId);
          }
          currentChild = currentChild.Parent;
        }

        return path.ToArray();

      }
    }

    /// <summary>
    /// Gets the Childpath as a concatenation of child ids and the local member ChildId
    /// </summary>
    public string ChildIdPath
    {
      get
      {
        return ArrayUtils.CreateDelimitedString<string>(ChildIdPathAsArray, fConst_ChildIdPathSeparator);
      }
    }

    /// <summary>
    /// A public static field that can be changed. Changing it affects ChildIdPath and path lookup
    /// for every object.
    /// </summary>
    public static string fConst_ChildIdPathSeparator = "_";

    /// <summary>
    /// Verändert die Standard-ToString-Funktion zur Darstellung von Calvetro-Objekten.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return string.Format("Name: {0}; Typ: {1}; Position: {2}", ObjectName, ObjectType, Position);
    }

    /// <summary>
    /// Untersucht die Struktur der Calvetro-Objekte.
    /// </summary>
    [Conditional("DEBUG")]
    public void DebugDump()
    {
      if (System.Diagnostics.Debug.IndentLevel == 0)
      {
        System.Diagnostics.Debug.IndentSize = 2;
      }
      if (this.SupportsChildren)
      {
        for (int i = 0; i < this.ChildCount; i++)
        {
        }
      }
      int indentLevel = System.Diagnostics.Debug.IndentLevel;
    }

    /// <summary>
    /// Erzeigt eine Textrepräsenation des Calvetro Strukturbaum.
    /// </summary>
    /// <returns></returns>
    public StringBuilder DumpToString()
    {
      StringBuilder result = new StringBuilder("Beginn Item Dump: ");
      result.AppendLine(this.ObjectName);
      this.InternalDumpToString(result, 0);
      result.AppendLine("End Item Dump");
      return result;
    }

    /// <summary>
    /// Erzeigt eine Textrepräsenation des Calvetro Strukturbaum.
    /// </summary>
    /// <param name="result"></param>
    /// <param name="level"></param>
    private void InternalDumpToString(StringBuilder result, int level)
    {
      // Puts one space per level before the line; children move in by 2 each level.
      result.Insert(result.Length, " ", level);
      result.AppendLine(this.ToString());
      if (this.SupportsChildren)
      {
        for (int i = 0; i < this.ChildCount; i++)
        {
          this.GetChild(i).InternalDumpToString(result, level + 2);
        }
      }
    }

    /// <summary>
    /// Returns a hierarchical list of all childs positionnumbers which is used to reach this in the parents tree
    /// </summary>
    public List<int> PositionPath
    {
      get
      {
        List<int> posPath = new List<int>();
        IxleRenAbstractObject parent = this.Parent;
        IxleRenAbstractObject child = this;

        while (parent != null)
        {
          // Indices are gathered from this object up to the root, then reversed. A grandchild at
          // index 1 under a child at index 2 gives {2, 1}.
          posPath.Add(parent.GetChildsPosition(child));
          child = parent;
          parent = parent.Parent;
        }
        posPath.Reverse();
        return posPath;
      }
    }

    /// <summary>
    /// The visitor enters an object before its children and leaves it after them, in child order,
    /// recursively.
    /// </summary>
    public void AcceptVisitor(ICalvetroObjectVisitor visitor)
    {
      visitor.EnterObject(this);
      if (SupportsChildren)
      {
        for (int i = 0; i < ChildCount; i++)
        {
          this.GetChild(i).AcceptVisitor(visitor);
        }
      }
      visitor.LeaveObject(this);
    }

  }
}
