/*
 * Builds a parent/child tree from the open and close calls of a tree walk. OpenObject pushes each
 * item, and CloseObject pops it and hands it to the item now on top through AddChild. The item
 * whose pop empties the stack becomes RootItem. Start must come first, as it creates or clears the
 * stack and resets the root.
 */
using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
  public class ObjectTreeFillStrategy<T> : IObjectTreeWalkerStrategy<T> where T : IxleRenAbstractObject
  {
    #region [ Interface IObjectTreeWalkerStrategy ]

    public void Start(AbstractMapper mapper, T item)
    {
      if (fItemStack == null)
        fItemStack = new Stack<T>();
      else
        fItemStack.Clear();

      fRootItem = null;
    }

    public void OpenObject(AbstractMapper mapper, T item)
    {
      fItemStack.Push(item);
    }

    public void CloseObject(T item)
    {
      if (fItemStack.Count == 0)
        return;

      T itemFromStack = fItemStack.Pop();

      if (fItemStack.Count == 0)
      {
        fRootItem = itemFromStack;
        return;
      }

      fItemStack.Peek().AddChild(itemFromStack);
    }

    public void Stop() { }

    #endregion

    #region [ Public Properties ]

    public T RootItem
    {
      get { return fRootItem; }
    }

    #endregion

    #region [ Private Datamembers ]

    private T fRootItem;
    private Stack<T> fItemStack;

    #endregion
  }
}
