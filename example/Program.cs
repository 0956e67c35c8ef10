/*
 * Connects a ServerGateway to the host and port given as the first two arguments (localhost and
 * 8090 by default), logs in as the third argument or admin, then makes one call of several kinds,
 * prints each reply and disposes the gateway.
 */
using System;
using AppServerBridge;

// Plays the COM client's part: creates ServerGateway and calls it as its interfaces declare.
public static class Program
{
    public static void Main(string[] args)
    {
        var gateway = new ServerGateway();
        gateway.Set_Appserver(args.Length > 0 ? args[0] : "localhost", args.Length > 1 ? args[1] : "8090");
        object data;
        string error;
        // A return of 1 means the login was refused with its reason in error, so the gateway is
        // disposed before leaving.
        if (gateway.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "admin" }, out data, out error) == 1)
        {
            Console.WriteLine("Login refused: " + error);
            gateway.Dispose();
            return;
        }
        Console.WriteLine("Login: " + string.Join(", ", (object[])data));

        Console.WriteLine("Generic: " + gateway.Generic(new object[] { "CONSULTA", 7 }, out data) + " items, " + string.Join(", ", (object[])data));
        Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());
        Console.WriteLine("EjecutarSQL: " + gateway.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error) + ", " + string.Join(", ", (object[])data));
        int recs;
        // AS_GetRecords takes Params and OwnerData by ref, so both must be variables; recs comes
        // back as the item count of the wrapped params, 1 here.
        object param = 5, owner = "";
        Console.WriteLine("AS_GetRecords: " + gateway.AS_GetRecords("Clientes", -1, out recs, 0, "SELECT * FROM CLIENTES", ref param, ref owner) + ", " + recs + " records");
        gateway.Dispose();
    }
}
