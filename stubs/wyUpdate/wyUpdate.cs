// Stand-in for the external updater program wyUpdate.exe, for tests and tries: it checks nothing and
// installs nothing. In check mode (/justcheck) it exits with the code that the environment variable
// WYUPDATE_EXIT_CODE names (0 no update, 1 error, 2 update available), 0 when that is unset; started
// without it, it says that it is updating and exits 0.
using System;

static class WyUpdate
{
	static int Main(string[] args)
	{
		if (Array.IndexOf(args, "/justcheck") >= 0)
		{
			int exitCode;
			int.TryParse(Environment.GetEnvironmentVariable("WYUPDATE_EXIT_CODE"), out exitCode);
			return exitCode;
		}
		Console.WriteLine("wyUpdate stand-in: updating.");
		return 0;
	}
}
