// The COM caller's part: address (host:port), service name, user.
using System;
using Workflow;

static class Program
{
    /// <summary>
    /// args needs at least three entries (address, service name, user); with fewer, the indexing
    /// below throws IndexOutOfRangeException.
    /// </summary>
    static void Main(string[] args)
    {
        using (var client = new WorkflowClient())
        {
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // C# evaluates arguments left to right, so ProgramLogin runs and assigns error before
            // error is read for the second placeholder.
            Console.WriteLine("ProgramLogin: {0} {1}", client.ProgramLogin(new object[] { args[2] }, out dataOut, out error), error);

            var providers = (string)client.AS_GetProviderNames();
            Console.WriteLine("AS_GetProviderNames: {0}", providers);

            int recsOut;
            object parameters = new object[] { "10", "20" };
            object ownerData = null;
            // providers.Split(',')[0] takes the first comma-separated name, so "a,b" gives "a".
            var records = client.AS_GetRecords(providers.Split(',')[0], -1, out recsOut, 0, "select", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: {0} ({1} records)", records, recsOut);

            Console.WriteLine("Generic: {0}", client.Generic(new object[] { "a", "b", "c" }, out dataOut));
            Console.WriteLine("BuscarFechaServidor: {0}", client.BuscarFechaServidor());
            // Left-to-right evaluation runs EjecutarSQL before dataOut is cast and indexed; a null
            // dataOut would throw NullReferenceException here.
            Console.WriteLine("EjecutarSQL: {0} {1}", client.EjecutarSQL(new object[] { "update t set a = 1" }, out dataOut, out error), ((object[])dataOut)[0]);
        }
    }
}
