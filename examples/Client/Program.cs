// Plays the Delphi client's part: creates KNmLorvebex as the client does through COM and uses it as its IAppServer.
// Arguments: host port user password provider "command text" "sql"
using System;
using System.Runtime.InteropServices;
using KNmLorvebexBD;

namespace Client
{
    /// <summary>
    /// Needs seven arguments, and only COMException is caught, so a missing one ends Main with
    /// IndexOutOfRangeException.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposed on every way out, including the early return after a failed login.
            using (KNmLorvebex appServer = new KNmLorvebex())
            {
                try
                {
                    appServer.Set_Appserver(args[0], args[1]);
                    object dataOut;
                    string error;
                    // User and password go as a two-element array, and any result other than 0
                    // ends the run.
                    int result = appServer.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                    Console.WriteLine("ProgramLogin: " + result + " " + error);
                    if (result != 0)
                    {
                        return;
                    }
                    Console.WriteLine("BuscarFechaServidor: " + appServer.BuscarFechaServidor());

                    int count;
                    // Passed by ref to both Midas calls, so AS_ApplyUpdates receives whatever
                    // AS_GetRecords left in it.
                    object ownerData = null;
                    object parameters = DBNull.Value;
                    object records = appServer.AS_GetRecords(args[4], -1, out count, 0, args[5], ref parameters, ref ownerData);
                    Console.WriteLine("AS_GetRecords: " + records + " RecsOut " + count);
                    // The command text argument also serves as the delta, and count is reused for
                    // ErrorCount.
                    object updates = appServer.AS_ApplyUpdates(args[4], args[5], 0, out count, ref ownerData);
                    // DBNull prints as an empty string, so it is spelled out.
                    Console.WriteLine("AS_ApplyUpdates: " + (updates is DBNull ? "DBNull" : updates) + " ErrorCount " + count);
                    Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());

                    result = appServer.EjecutarSQL(new object[] { args[6] }, out dataOut, out error);
                    Console.WriteLine("EjecutarSQL: " + result + " " + error);
                }
                catch (COMException ex)
                {
                    // Server faults also arrive here as COMException, which ends the run with
                    // their message.
                    Console.WriteLine("COMException: " + ex.Message);
                }
            }
        }
    }
}
