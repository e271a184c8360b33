/*
 * Tests WorkflowClient against a real WCF host on a loopback port, checking how each call converts
 * its arguments, what it returns, and how server faults, lost sessions and disposal reach the
 * caller. xUnit builds a new instance for each test, so the constructor opens a host and points
 * the client at it. Restart swaps in a fresh host to simulate a lost session. The log field
 * captures the host's console output, so tests can check whether a call actually reached the
 * server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Workflow;
using WorkflowServer;
using Xunit;

public class WorkflowClientTests : IDisposable
{
    /// <summary>
    /// Tests compare whole exception messages, so the text before this suffix matters.
    /// AS_ApplyUpdates and Generic use no separator, and EjecutarSQL uses two spaces.
    /// </summary>
    const string IdleTimeMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    readonly string address;
    /// <summary>
    /// One client lives across Restart calls, so the tests exercise how it recovers when the host
    /// it signed in to is replaced.
    /// </summary>
    readonly WorkflowClient client = new WorkflowClient();
    ServiceHost host;
    /// <summary>
    /// Restart replaces this writer, so assertions only see host output written since the latest
    /// restart.
    /// </summary>
    StringWriter log;

    public WorkflowClientTests()
    {
        // Binding to port 0 lets the OS pick a free port. The listener is stopped right away so
        // the host can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The host must be open before the client is pointed at its address.
        Restart();
        client.Set_Appserver(address, "Workflow");
    }

    public void Dispose()
    {
        client.Dispose();
        host.Abort();
    }

    void Restart()
    {
        // There is no host yet on the first call, which comes from the constructor.
        if (host != null)
            host.Close();
        // Console is redirected before the host opens, so everything the new host writes lands in
        // the new log.
        Console.SetOut(log = new StringWriter());
        // AS_GetProviderNames answers with these names joined by commas, in this order.
        host = WorkflowService.Open(address, "Workflow", new[] { "Clientes", "Pedidos" });
    }

    /// <summary>
    /// The user is wrapped in a one-element array. A return of 1 means accepted and 0 means refused
    /// or unreachable.
    /// </summary>
    int SignIn(string user, out object dataOut, out string error)
    {
        return client.ProgramLogin(new object[] { user }, out dataOut, out error);
    }

    void SignIn()
    {
        object dataOut;
        string error;
        Assert.Equal(1, SignIn("ana", out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, dataOut);
    }

    /// <summary>
    /// Always queries the Clientes provider and discards whatever comes back in ownerData.
    /// </summary>
    object GetRecords(string commandText, ref object parameters, out int recsOut)
    {
        object ownerData = null;
        return client.AS_GetRecords("Clientes", -1, out recsOut, 0, commandText, ref parameters, ref ownerData);
    }

    [Fact]
    public void ProgramLogin_ReturnsZeroWithTheTextWhenRefusedOrTheServerIsGone()
    {
        object dataOut;
        string error;
        Assert.Equal(0, SignIn("", out dataOut, out error));
        Assert.Equal("The user is missing", error);

        // With no host, the client returns 0, sets dataOut to 0 and puts the failure text in error
        // instead of throwing.
        host.Close();
        Assert.Equal(0, SignIn("ana", out dataOut, out error));
        Assert.Equal(0, dataOut);
        Assert.NotEmpty(error);
    }

    [Fact]
    public void AS_GetRecords_ConvertsCommandTextAndParamsAndResetsParams()
    {
        SignIn();
        int recsOut;
        object parameters = DBNull.Value;
        // Null command text becomes empty and DBNull sends no parameters, so the "|" join yields
        // just "|". The count is still 1, and parameters is reset to "" on return.
        Assert.Equal("|", GetRecords(null, ref parameters, out recsOut));
        Assert.Equal(1, recsOut);
        Assert.Equal("", parameters);

        parameters = 5;
        // A scalar is sent as one parameter, giving "select|5" with a count of 1.
        Assert.Equal("select|5", GetRecords("select", ref parameters, out recsOut));
        Assert.Equal(1, recsOut);

        parameters = new object[] { "a", "b" };
        Assert.Equal("select|a|b", GetRecords("select", ref parameters, out recsOut));
        Assert.Equal(2, recsOut);
        Assert.Equal("", parameters);
    }

    [Fact]
    public void AS_ApplyUpdates_TurnsANullAnswerIntoDBNull()
    {
        SignIn();
        int errorCount;
        object ownerData = null;
        Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clientes", "delta", 0, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);

        // Restart drops the session. AS_ApplyUpdates does not sign in again, and the log shows the
        // call never reached the new host.
        Restart();
        Assert.Equal("System.TimeoutException" + IdleTimeMessage,
            Assert.Throws<COMException>(() => client.AS_ApplyUpdates("Clientes", "delta", 0, out errorCount, ref ownerData)).Message);
        Assert.DoesNotContain("AS_ApplyUpdates", log.ToString());
    }

    [Fact]
    public void AS_GetProviderNamesAndAS_GetParams_Answer()
    {
        SignIn();
        object ownerData = null;
        Assert.Equal("Clientes,Pedidos", client.AS_GetProviderNames());
        Assert.Equal("Pedidos", client.AS_GetParams("Pedidos", ref ownerData));
    }

    [Fact]
    public void AS_DataRequestAndAS_RowRequest_Answer()
    {
        SignIn();
        object ownerData = null;
        // DBNull is sent as no data, and an array is joined with "|".
        Assert.Equal("", client.AS_DataRequest("Clientes", DBNull.Value));
        Assert.Equal("a|b", client.AS_DataRequest("Clientes", new object[] { "a", "b" }));
        Assert.Equal("row", client.AS_RowRequest("Clientes", "row", 1, ref ownerData));
    }

    [Fact]
    public void AS_Execute_ReachesTheServer()
    {
        SignIn();
        object parameters = null, ownerData = null;
        client.AS_Execute("Clientes", "delete", ref parameters, ref ownerData);
        // The host logs null arguments as the word null.
        Assert.Contains("AS_Execute(Clientes, delete, null, null)", log.ToString());
    }

    [Fact]
    public void Generic_SendsTheArrayOrAnEmptyOneForDBNull()
    {
        SignIn();
        object dataOut;
        // DBNull becomes a one-element array holding "", so the count is 1.
        Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
        Assert.Equal(new object[] { "a", "b" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServersDate()
    {
        SignIn();
        // Host and test share the machine's clock, so a one-minute window is enough.
        Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidasAndAsignaEmpresa_ReachTheServer()
    {
        SignIn();
        // AsignaEmpresa must come first: the host prefixes later calls with the assigned company,
        // as the log shows.
        client.AsignaEmpresa(new object[] { "E01" });
        client.ActualizarSalidas("P01");
        Assert.Contains("[E01] ActualizarSalidas(P01)", log.ToString());
    }

    [Fact]
    public void BuscarPathProgramaArregloAndGenerarRMT_Answer()
    {
        SignIn();
        object dataOut;
        client.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "U", "ana", out dataOut);
        Assert.Equal(new object[] { "P01.exe", "P02.exe" }, dataOut);
        Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void EjecutarSQL_ReturnsTheServersAnswerAndError()
    {
        SignIn();
        object dataOut;
        string error;
        Assert.Equal(1, client.EjecutarSQL(new object[] { "update t" }, out dataOut, out error));
        Assert.Equal(new object[] { "update t" }, dataOut);
        // An empty statement is refused with a return of 0 and the host's text in error.
        Assert.Equal(0, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.Equal("The statement is empty", error);

        // After Restart, EjecutarSQL reports the idle-time message without retrying, and its
        // prefix has two spaces.
        Restart();
        Assert.Equal("System.TimeoutException  " + IdleTimeMessage,
            Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "update t" }, out dataOut, out error)).Message);
        Assert.DoesNotContain("EjecutarSQL", log.ToString());
    }

    [Fact]
    public void AServerFault_ReachesTheCallerWithTheServersText()
    {
        SignIn();
        object ownerData = null;
        // The text of the host's fault becomes the COMException message.
        Assert.Equal("Unknown provider: Nadie", Assert.Throws<COMException>(() => client.AS_GetParams("Nadie", ref ownerData)).Message);
    }

    [Fact]
    public void ALostServer_IsReportedWithTheIdleTimeMessageWhereTheMethodDoesNotRetry()
    {
        SignIn();
        host.Close();
        object dataOut;
        Assert.Equal("System.TimeoutException" + IdleTimeMessage,
            Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut)).Message);
    }

    [Fact]
    public void ANonArray_IsACOMExceptionInsideTheTryAndAnInvalidCastOutside()
    {
        SignIn();
        object dataOut;
        // BuscarPathProgramaArreglo wraps the cast failure in a COMException, while AS_DataRequest
        // lets the raw InvalidCastException escape.
        Assert.StartsWith("System.InvalidCastException  ",
            Assert.Throws<COMException>(() => client.BuscarPathProgramaArreglo("P01", "", "U", "ana", out dataOut)).Message);
        Assert.Throws<InvalidCastException>(() => client.AS_DataRequest("Clientes", "a"));
    }

    [Fact]
    public void AfterALostConnection_AS_GetRecordsSignsInAgainAndIsSentAgain()
    {
        SignIn();
        Restart();
        int recsOut;
        object parameters = 5;
        // AS_GetRecords signs in again with the remembered user "ana", as the new host's log
        // shows, then resends the query.
        Assert.Equal("select|5", GetRecords("select", ref parameters, out recsOut));
        Assert.Contains("ProgramLogin(ana)", log.ToString());
    }

    [Fact]
    public void AfterALostConnection_ARefusedSignInRaisesTheServersText()
    {
        object dataOut;
        string error;
        // The remembered user is the refused empty one, so the automatic re-sign-in fails, and the
        // host's refusal text is raised.
        SignIn("", out dataOut, out error);
        Restart();
        int recsOut;
        object parameters = 5;
        Assert.Equal("The user is missing", Assert.Throws<COMException>(() => GetRecords("select", ref parameters, out recsOut)).Message);
    }

    [Fact]
    public void Dispose_ReleasesTheChannel()
    {
        SignIn();
        client.Dispose();
        // After Dispose the channel is gone, and the ObjectDisposedException arrives wrapped in a
        // COMException.
        Assert.StartsWith("System.ObjectDisposedException", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
    }
}
