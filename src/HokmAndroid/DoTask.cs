/*
 * A delegate type for a callback that takes one ArrayList of arguments.
 */
using System.Collections;

namespace HokmAndroid
{
    public delegate void DoTask(ArrayList l);
}
