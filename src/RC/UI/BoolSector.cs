/*
 * Empty serializable class with no fields or behaviour.
 */
namespace RC.UI
{
    using System;

    [Serializable]
    class BoolSector
    {
    }
}
