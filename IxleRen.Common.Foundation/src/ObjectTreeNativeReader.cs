/*
 * Replays an in-memory object tree to a strategy by subscribing to the open and close events of a
 * tree enumerator and then draining its enumeration. The walker overload forwards every object,
 * cast to T, with the mapper for its object type, between Start and Stop. The traverse overload
 * skips objects that are not T, lets DoWork prune an object's children or halt the walk, and
 * returns false when halted.
 */
using System;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public static class ObjectTreeNativeReader
	{
		public static void Read<T>(T rootObject, IObjectTreeWalkerStrategy<T> strategy) where T : IxleRenAbstractObject
		{
			if (rootObject == null)
				throw new ArgumentNullException("rootObject");

			if (strategy == null)
				throw new ArgumentNullException("strategy");

			// Start receives the root's mapper; the open handler below then overwrites this
			// captured variable with each object's own mapper.
			AbstractORMapper mapper = MapperFactory.GetORMapper(rootObject.ObjectType);
			strategy.Start(mapper, rootObject);

			CalvetroObjectTreeEnumerator treeEnumerator = new CalvetroObjectTreeEnumerator();

			treeEnumerator.OnOpenObject += delegate(IxleRenAbstractObject calvetroObject)
			{
				mapper = MapperFactory.GetORMapper(calvetroObject.ObjectType);
				// The cast throws InvalidCastException for any object in the tree that is not a T.
				strategy.OpenObject(mapper, (T)calvetroObject);
			};

			treeEnumerator.OnCloseObject += delegate(IxleRenAbstractObject calvetroObject)
			{
				strategy.CloseObject((T)calvetroObject);
			};

			// The loop body stays empty: iterating is what raises the open and close events that
			// feed the strategy.
			foreach (IxleRenAbstractObject calvetroObject in treeEnumerator.CalvetroObjects(rootObject)) { }

			strategy.Stop();
		}

		public static bool Read<T>(T rootObject, IObjectTreeTraverseStrategy<T> strategy) where T : IxleRenAbstractObject
		{
			if (rootObject == null)
				throw new ArgumentNullException("rootObject");

			if (strategy == null)
				throw new ArgumentNullException("strategy");

			CalvetroObjectTreeEnumerator treeEnumerator = new CalvetroObjectTreeEnumerator();

			treeEnumerator.OnOpenObject += delegate(IxleRenAbstractObject calvetroObject)
			{
				T abstractObject = calvetroObject as T;

				if (abstractObject != null)
					strategy.OpenObjectHandler(abstractObject);
			};

			treeEnumerator.OnCloseObject += delegate(IxleRenAbstractObject calvetroObject)
			{
				T abstractObject = calvetroObject as T;

				if (abstractObject != null)
					strategy.CloseObjectHandler(abstractObject);
			};

			bool doNotTraverseChildsOfSubject = false;
			bool stop = false;

			foreach (IxleRenAbstractObject calvetroObject in treeEnumerator.CalvetroObjects(rootObject))
			{
				T abstractObject = calvetroObject as T;

				if (abstractObject == null)
				{
					// An object that is not a T gets no DoWork call, and its child collection is
					// marked not to be treated.
					treeEnumerator.TreatNextChildCollection = false;
					continue;
				}

				strategy.DoWork(abstractObject, out doNotTraverseChildsOfSubject, out stop);

				// A halt returns at once and leaves the enumeration unfinished; true below means
				// the walk ran to its end.
				if (stop)
					return false;

				treeEnumerator.TreatNextChildCollection = !doNotTraverseChildsOfSubject;
			}

			return true;
		}
	}
}
