// Stand-in for the RENTEVEL.Win application that the updater serves: it only marks that it was started.
using System.IO;

namespace RENTEVEL.Win
{
    class Program
    {
        static void Main(string[] args)
        {
            File.WriteAllText("started.txt", "RENTEVEL.Win started");
        }
    }
}
