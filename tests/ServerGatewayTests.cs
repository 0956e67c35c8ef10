/*
 * Each test gets a new host on a free loopback port and captures console output. Its assertions
 * can then check both what the gateway returns and the lines AppService printed per call.
 * Connected points a gateway at that port, and LoggedIn also logs it in as ana and asserts that
 * the login succeeded.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerBridge;
using Xunit;

/// <summary>
/// Calls ServerGateway as a COM client does, against the stand-in server hosted on a loopback port.
/// What the stand-in prints per call is read back to see what arrived.
/// </summary>
public class ServerGatewayTests : IDisposable
{
    /// <summary>
    /// Expected end of the COM error message that Generic raises once its session was lost to a
    /// server restart.
    /// </summary>
    private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    private readonly int port;
    private ServiceHost host;
    private readonly StringWriter printed = new StringWriter();

    public ServerGatewayTests()
    {
        // Port 0 lets the system choose a free port, and the listener is stopped so the service
        // host can bind that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        host = AppServer.Program.Open(port);
        // Output is redirected after the host opens, and it accumulates across calls, so tests
        // search it or slice it from a saved length.
        Console.SetOut(printed);
    }

    public void Dispose()
    {
        // The restart test replaces host, so this closes whichever host is current.
        host.Close();
    }

    private ServerGateway Connected()
    {
        var gateway = new ServerGateway();
        gateway.Set_Appserver("localhost", port.ToString());
        return gateway;
    }

    private ServerGateway LoggedIn()
    {
        var gateway = Connected();
        object data;
        string error;
        Assert.Equal(0, gateway.ProgramLogin(new object[] { "ana" }, out data, out error));
        return gateway;
    }

    [Fact]
    public void ProgramLogin_AcceptsAUserAndReturnsTheRefusalOfAnEmptyOne()
    {
        var gateway = Connected();
        object data;
        string error;
        Assert.Equal(0, gateway.ProgramLogin(new object[] { "ana" }, out data, out error));
        Assert.Equal(new object[] { "ana" }, data);
        // An empty user makes AppService return 1 with its message, which the gateway passes out
        // through error.
        Assert.Equal(1, gateway.ProgramLogin(new object[] { "" }, out data, out error));
        Assert.Equal("No user was given", error);
    }

    [Fact]
    public void Generic_SendsTheItemsAndDBNullAsOneEmptyString()
    {
        var gateway = LoggedIn();
        object data;
        Assert.Equal(2, gateway.Generic(new object[] { "CONSULTA", 7 }, out data));
        Assert.Equal(new object[] { "CONSULTA", 7 }, data);
        // DBNull reaches the server as a one-item array holding an empty string, so the count is
        // 1.
        Assert.Equal(1, gateway.Generic(DBNull.Value, out data));
        Assert.Equal(new object[] { "" }, data);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServersClock()
    {
        var gateway = LoggedIn();
        var before = DateTime.Now;
        var date = gateway.BuscarFechaServidor();
        // The date is the server's DateTime.Now on this same machine, so it falls between the two
        // local readings.
        Assert.InRange(date, before, DateTime.Now);
    }

    [Fact]
    public void ActualizarSalidasAndAsignaEmpresa_ReachTheServer()
    {
        var gateway = LoggedIn();
        gateway.ActualizarSalidas("NM001");
        gateway.AsignaEmpresa(new object[] { "EMP1", 3 });
        // An array given alone to Log fills its params, so its items print separated by spaces:
        // strings quoted, numbers bare.
        Assert.Contains("ActualizarSalidas \"NM001\"", printed.ToString());
        Assert.Contains("AsignaEmpresa \"EMP1\" 3", printed.ToString());
    }

    [Fact]
    public void BuscarPathProgramaArregloGenerarRMTAndEjecutarSQL_ReturnTheServersReply()
    {
        var gateway = LoggedIn();
        object data;
        string error;
        gateway.BuscarPathProgramaArreglo(new object[] { "NM001" }, "-p", "A", "ana", out data);
        // Among several arguments the array prints in brackets, and the reply is that log line
        // inside a one-item array.
        Assert.Equal(new object[] { "BuscarPathProgramaArreglo [\"NM001\"] \"-p\" \"A\" \"ana\"" }, data);
        Assert.Equal(2, gateway.GenerarRMT(new object[] { "R1", "R2" }));
        Assert.Equal(1, gateway.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
        Assert.Equal(new object[] { "EjecutarSQL \"SELECT 1\"" }, data);
    }

    [Fact]
    public void MidasCalls_WrapTheirInputsAndPassOwnerDataBack()
    {
        var gateway = LoggedIn();
        int count;
        object param = 5, owner = "o";
        // The null CommandText arrives as "" and the scalar 5 arrives as [5], so RecsOut is 1. The
        // returned value is the log line, and param comes back as an empty string.
        Assert.Equal("AS_GetRecords \"Clientes\" -1 0 \"\" [5] \"o\"", gateway.AS_GetRecords("Clientes", -1, out count, 0, null, ref param, ref owner));
        Assert.Equal(1, count);
        Assert.Equal("", param);
        // A byte[] delta gives ErrorCount 0, and the server's null result surfaces as
        // DBNull.Value.
        Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out count, ref owner));
        Assert.Equal(0, count);
        // The per-session list holds each provider name once, so two calls naming Clientes leave
        // one entry.
        Assert.Equal("Clientes", gateway.AS_GetProviderNames());
        // owner is reset because each AS_ call replaces it with the server's log line.
        owner = "o";
        Assert.Equal("AS_GetParams \"Clientes\" \"o\"", gateway.AS_GetParams("Clientes", ref owner));
        Assert.Equal("AS_GetParams \"Clientes\" \"o\"", owner);
        owner = "o";
        gateway.AS_RowRequest("Clientes", "fila", 2, ref owner);
        Assert.Equal("AS_RowRequest \"Clientes\" \"fila\" 2 \"o\"", owner);
        Assert.Equal("AS_DataRequest \"Clientes\" [\"\"]", gateway.AS_DataRequest("Clientes", DBNull.Value));
        owner = "o";
        // By now param is the empty string, which prints as "".
        gateway.AS_Execute("Clientes", "DELETE", ref param, ref owner);
        Assert.Equal("AS_Execute \"Clientes\" \"DELETE\" \"\" \"o\"", owner);
    }

    [Fact]
    public void Failures_ReachTheCallerAsCOMExceptions()
    {
        var gateway = LoggedIn();
        object owner = "", data;
        string error;
        // The FaultException text from Provider becomes the COMException message.
        Assert.Equal("No provider name was given", Assert.Throws<COMException>(() => gateway.AS_GetParams("", ref owner)).Message);
        // A string where an array is expected fails with a message that starts with the cast
        // exception's type name and two spaces.
        Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => gateway.EjecutarSQL("SELECT 1", out data, out error)).Message);
        // A gateway that was never given a server also fails as a COMException.
        Assert.Throws<COMException>(() => new ServerGateway().BuscarFechaServidor());
    }

    [Fact]
    public void AfterTheServerRestarts_EjecutarSQLLogsInAgainAndGenericReportsInactivity()
    {
        var retrying = LoggedIn();
        var reporting = LoggedIn();
        // Reopening on the same port ends both gateways' server sessions, and the field keeps the
        // new host for Dispose.
        host.Close();
        host = AppServer.Program.Open(port);
        // Only output printed after this point is compared, which shows what reached the new host.
        var restart = printed.ToString().Length;
        object data;
        string error;
        Assert.Equal(1, retrying.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
        // EjecutarSQL logs in again as ana before repeating the call, and carriage returns are
        // removed so the newlines compare.
        Assert.Equal("ProgramLogin \"ana\"\nEjecutarSQL \"SELECT 1\"\n", printed.ToString().Substring(restart).Replace("\r", ""));
        // Generic does not log in again and reports inactivity instead.
        Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => reporting.Generic(new object[] { "x" }, out data)).Message);
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        var gateway = LoggedIn();
        gateway.Dispose();
        object data;
        // After Dispose, calls fail as COMException.
        Assert.Throws<COMException>(() => gateway.Generic(new object[] { "x" }, out data));
    }
}
