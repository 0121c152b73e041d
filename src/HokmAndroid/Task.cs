/*
 * Pairs a DoTask delegate with an optional ArrayList, which may be null, and runs the delegate
 * with it when Do is called.
 */
using System.Collections;

namespace HokmAndroid
{
    public class Task
    {
        ArrayList Params;
        DoTask Act;
        public Task(DoTask act, ArrayList list = null)
        {
            this.Act = act;
            this.Params = list;
        }
        public void Do()
        {
            Act(Params);
        }
    }
}
