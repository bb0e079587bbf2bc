/*
 * Events for the start and the end of a drag move.
 */
using System;

namespace Dravoto.CustomControls
{
    public interface IDragStartStopHandler
    {
        event EventHandler DragMoveStartedEvent;
        event EventHandler DragMoveFinishedEvent;
    }
}
