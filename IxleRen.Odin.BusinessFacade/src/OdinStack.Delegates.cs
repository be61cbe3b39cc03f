/*
 * Declares delegate types for notifications whose sender is an OdinStack, two carrying
 * DeleteEventArgs and two plain EventArgs, plus a void callback over one JobDataRow.
 */
using System;

using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.SystemFramework;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.BusinessFacade
{
    public delegate void StackDeleteEventHandler(OdinStack stack, DeleteEventArgs e);

    /// <summary>
    /// Same signature as StackDeleteEventHandler but a distinct delegate type, so instances of one
    /// don't convert implicitly to the other.
    /// </summary>
    public delegate void JobDeleteEventHandler(OdinStack stack, DeleteEventArgs e);

    public delegate void EnvelopeDataChangedEventHandler(OdinStack stack, EventArgs e);

    public delegate void JobDataChangedEventHandler(OdinStack stack, EventArgs e);

    public delegate void JobAction(JobDataRow row);

    
}
