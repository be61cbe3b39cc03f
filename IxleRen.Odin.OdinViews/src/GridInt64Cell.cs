/*
 * Grid cell holding a 64-bit integer with an explicit null state. The parameterless constructor
 * starts the cell as null, and any assignment through Value or SetValueCore clears that state.
 * Setting Value notifies the grid and, if that notification returns false, asks for a remeasure or
 * a redraw itself.
 */
using System;
using System.ComponentModel;
using Divelements.SandGrid.Specialized;

namespace IxleRen.Odin.OdinViews
{
    public class GridInt64Cell : TypedGridCell
    {
        public GridInt64Cell()
        {
            IsNull = true;
        }

        public GridInt64Cell(long value)
        {
            Value = value;
            IsNull = false;
        }

        protected override object GetValueCore()
        {
            return Value;
        }

        protected override void SetValueCore(object value)
        {
            // Only an exact boxed long is accepted; a boxed int or a null is rejected rather than
            // converted.
            if (!(value is long))
            {
                throw new ArgumentException(SR.ErrorValueHasWrongType, "value");
            }

            Value = (long) value;
        }

        private long fValue;

        /// <summary>
        /// Gets or sets the value for the cell.
        /// </summary>
        [ DefaultValue(0)]
        [ Category("Data")]
        public long Value
        {
            get
            {
                return fValue;
            }
            set
            {
                fValue = value;
                IsNull = false;

                // When OnValueChanged returns false, the cell requests a remeasure if its value
                // affects its size, and otherwise only a redraw.
                if (!OnValueChanged())
                {
                    if (ValueAffectsMeasurement())
                        MeasureNeeded();
                    else
                        RedrawNeeded();
                }
            }
        }
    }
}
