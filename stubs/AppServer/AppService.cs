// Stand-in for the application server: every reply is computed from what the call received.
// No database, and nothing kept beyond the providers named in this session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using AppServerBridge.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : IAppService
    {
        private readonly List<string> providers = new List<string>();

        /// <summary>Names a received value: null, a quoted string, [items] or byte[n].</summary>
        private static string Show(object value)
        {
            if (value == null) return "null";
            if (value is string) return "\"" + value + "\"";
            if (value is byte[]) return "byte[" + ((byte[])value).Length + "]";
            if (value is object[]) return "[" + string.Join(", ", ((object[])value).Select(Show)) + "]";
            return value.ToString();
        }

        /// <summary>
        /// Prints one line with the operation and what it received, and returns it. An array that
        /// stands for all of params is shown item by item, and a null one as null.
        /// </summary>
        private static string Log(string operation, params object[] received)
        {
            var line = operation + " " + string.Join(" ", (received ?? new object[1]).Select(Show));
            Console.WriteLine(line);
            return line;
        }

        /// <summary>An AS_ call with no provider name is a mistake the server answers with a fault.</summary>
        private string Provider(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new FaultException("No provider name was given");
            if (!providers.Contains(name))
                providers.Add(name);
            return name;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Log("AS_ApplyUpdates", Provider(ProviderName), Delta, MaxErrors, OwnerData);
            // A delta that is no data packet can't be applied: it comes back as the one error.
            ErrorCount = Delta is byte[] ? 0 : 1;
            return ErrorCount == 0 ? null : Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return OwnerData = Log("AS_GetRecords", Provider(ProviderName), Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Log("AS_DataRequest", Provider(ProviderName), Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return OwnerData = Log("AS_GetParams", Provider(ProviderName), OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return OwnerData = Log("AS_RowRequest", Provider(ProviderName), Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Log("AS_Execute", Provider(ProviderName), CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            var user = pDataIN == null || pDataIN.Length == 0 ? null : pDataIN[0] as string;
            if (string.IsNullOrEmpty(user))
            {
                pDataOUT = new object[0];
                pStError = "No user was given";
                return 1;
            }
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Log("EjecutarSQL", pDataIN) };
            pStError = "";
            return pDataIN.Length;
        }
    }
}
