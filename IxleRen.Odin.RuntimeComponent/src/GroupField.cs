/*
 * Holds one grouping column's name, its column index and a current value, and tests another value
 * for equality with that current value.
 */
namespace IxleRen.Odin.RuntimeComponent
{
   using System;

   internal class GroupField
   {
      private int fDataTableColumnIndex;
      private string fGroupFieldName;
      private object fValue;

      public GroupField(string groupFieldName, int dataTableColumnIndex)
      {
         this.fGroupFieldName = groupFieldName;
         this.fDataTableColumnIndex = dataTableColumnIndex;
      }

      public int DataTableColumnIndex
      {
         get { return fDataTableColumnIndex; }
         set { fDataTableColumnIndex = value; }
      }

      public string GroupFieldName
      {
         get { return fGroupFieldName; }
         set { fGroupFieldName = value; }
      }

      public object Value
      {
         get { return fValue; }
         set { fValue = value; }
      }

      public override string ToString()
      {
         return string.Format("{0}: '{1}'", GroupFieldName, Value.ToString());
      }

      /// <summary>
      /// Null equals only null, and DBNull equals only DBNull; a null or DBNull on just one side
      /// gives false. Otherwise both values must have exactly the same runtime type and CompareTo
      /// must return 0. So int 5 against long 5 gives false, while int 5 against int 5 gives true.
      /// </summary>
      public bool IsEqual(object otherValue)
      {
         if (Value == null && otherValue == null)
            return true;


         if (Value == null)
            return false;


         if (otherValue == null)
            return false;


         if (Value.GetType() == typeof(DBNull) && otherValue.GetType() == typeof(DBNull))
            return true;


         if (Value.GetType() == typeof(DBNull))
            return false;


         if (otherValue.GetType() == typeof(DBNull))
            return false;


         bool ret = false;


         if (Value.GetType() == otherValue.GetType())
         {
            // The cast throws InvalidCastException if the value's type does not implement
            // IComparable.
            if (((IComparable)Value).CompareTo(otherValue) == 0)
               return true;
         }


         return ret;
      }
   }
}
