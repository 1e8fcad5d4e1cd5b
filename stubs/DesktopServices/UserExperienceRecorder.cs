// Stand-in for the user-experience recorder, a plain stand-in: it keeps the product it was started for and
// writes each event to the trace output.
using System.Diagnostics;

namespace UserExperience
{
    public class UserExperienceRecorder
    {
        private int _product;
        private string _version;

        public void Startup(int product, string version)
        {
            _product = product;
            _version = version;
        }

        public void RecordEvent(int type, int evt, string message)
        {
            Trace.WriteLine(string.Format("{0} {1}: {2} {3} {4}", _product, _version, type, evt, message));
        }
    }
}
