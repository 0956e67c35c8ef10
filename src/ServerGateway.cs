/*
 * Exposes a remote WCF service to COM clients. Each public method converts COM variants into the
 * object[] shapes the service contract expects, calls the proxy held in com, and turns most
 * failures into a COMException the COM caller can read. Set_Appserver must run first, because it
 * builds com. ProgramLogin records its input so the private InicializaServer can open a new
 * channel and log in again. Some methods repeat a call once after InicializaServer when the
 * connection drops, while others report an inactivity message instead. Dispose closes or aborts
 * the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace AppServerBridge
{
    /// <summary>
    /// With ClassInterfaceType.AutoDual, COM builds a dual class interface from all public members,
    /// so both early-bound and late-bound clients can call methods such as Set_Appserver and the
    /// AS_ members by name.
    /// </summary>
    [Guid("99FC1F4F-0D7B-498B-B6DE-9A992E140220"),ComVisible(true), ProgId("KSoNivriBD.KSoNivri")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ServerGateway : IServerGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Only Set_Appserver assigns this proxy, and it stays null until then. A call made earlier
        /// throws NullReferenceException inside the try block, and the general catch rethrows it as
        /// a COMException prefixed with that type name.
        /// </summary>
        private ServiceReference.IAppService com;
        /// <summary>
        /// Added after an exception's type name when a dropped or timed-out call is reported rather
        /// than repeated. Some methods insert no separator and others insert two spaces, so the
        /// text the user sees differs slightly between methods.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public ServerGateway()
        {}

        /// <summary>
        /// The last login input and the two channel parameters are cached so InicializaServer can
        /// rebuild the session without the client's help. ProgramLogin sets g_data_in and
        /// Set_Appserver sets g_host and g_port.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive ProgramLogin's outputs during a reconnect. If the repeated login returns
        /// 1, g_txtError becomes the COMException message.
        /// </summary>
        private object g_data_out;
        private string g_txtError;
        private string g_host;
        private string g_port;

        /// <summary>
        /// Called only from catch blocks, after a previous Set_Appserver and ProgramLogin have
        /// filled the cached fields. It throws only when the login returns exactly 1. A 0 that
        /// ProgramLogin returns for its own communication or timeout error does not throw, so the
        /// caller then repeats its request on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            // Replaces the channel. Set_Appserver aborts the previous one.
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out  g_data_out, out g_txtError) == 1)
            {
                throw new COMException(g_txtError);
            }
        }

        /// <summary>
        /// Crea el canal de comunicación con el servicio
        /// </summary>
        /// <param name="host">Nombre o dirección del servidor</param>
        /// <param name="port">Puerto del servidor</param>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The wrapper is built from host and port, and its Channel becomes the new proxy. The
            // new proxy is stored in com before the old one is aborted, so com never points at an
            // aborted channel. Abort ends the old channel at once, without the closing handshake
            // that Close needs.
            var service = new KactusDiscovery.ServiceWrapper<ServiceReference.IAppService>(host, port);
            var previous = com;
            com = service.Channel;
            if (previous != null)
                ((IClientChannel)previous).Abort();
        }

        #region Midas

        /// <summary>
        /// A null result from the service is replaced with DBNull.Value. COM interop turns that
        /// into a Null variant rather than an Empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null)
                    return DBNull.Value;
                return retorno;
            }
            catch (FaultException  ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // ahead of the next one. If the order were swapped, errors reported by the service
                // would trigger a reconnect and a second call instead of reaching the caller.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The request runs once more on the new channel. An exception from this second
                // call is not converted and reaches the COM caller as it is.
                InicializaServer();
                var retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null)
                    return DBNull.Value;
                return retorno;
            }
            catch (TimeoutException )
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own reconnect-and-repeat branch.
                InicializaServer();
                var retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null)
                    return DBNull.Value;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract takes Params as object[]. A DBNull becomes "", and any single value is
            // wrapped in a one-element array, so DBNull turns into [""] and 5 turns into [5]. An
            // existing object[] is passed through unchanged.
            if (CommandText == null)            
                CommandText = "";
            if (Params is DBNull)                                
                Params = "";

            object[] pm_Params;
            if (Params is object[])
                pm_Params = (object[])Params;
            else
            {
                pm_Params = new object[1];
                pm_Params[0] = Params;
            }
            try
            {
                var retorno = com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref  pm_Params, ref OwnerData);
                // The caller's Params is set to an empty string on return. Any array the service
                // writes back into pm_Params stays local to this method.
                Params = "";
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var retorno = com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref  pm_Params, ref OwnerData);
                Params = "";
                return retorno;                
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var retorno = com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref  pm_Params, ref OwnerData);
                Params = "";
                return retorno;                                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pm_Data;
            // Here the cast to object[] happens before the try block. A value that is neither
            // DBNull nor an array therefore throws InvalidCastException directly to the caller,
            // without conversion to COMException. DBNull is sent as [""].
            if (!(Data is DBNull))
                pm_Data = (object[])Data;
            else
            {
                pm_Data = new object[1];
                pm_Data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pm_Data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pm_Data);
            }
            catch (TimeoutException e)
            {
                // Unlike AS_ApplyUpdates and AS_GetRecords, this method does not repeat the call
                // after a timeout. It reports the inactivity message instead.
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same catch pattern as AS_DataRequest: it reconnects and repeats once on a
        /// communication failure and reports the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();                                
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // OwnerData is passed by ref again in the repeated call, so the caller gets
                // whatever the second call writes back.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                // The repeated call sends the same Row and RequestType to the new session.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method never reconnects. A communication failure comes back as a COMException with
        /// the original message, and a timeout comes back with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        
        #region [Métodos Propios]
        #region [Conexión con el servidor]

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is cached before the cast and the call, so even a failed login leaves
                // the value that InicializaServer will replay later.
                g_data_in = p_data_in;
                object[] dataOUT;
                // A p_data_in that is not an object[] throws InvalidCastException. The last catch
                // converts it into a COMException without the type name.
                var retorno = com.ProgramLogin((object[])p_data_in, out dataOUT, out p_txtError);
                p_data_out = dataOUT;
                return retorno;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Communication and timeout failures do not throw here. They return 0 with
                // p_data_out set to 0 and the exception message in p_txtError, and the caller must
                // check p_txtError to notice them.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 0;
            }
            catch (TimeoutException tim)
            {
                p_data_out = 0;
                p_txtError = tim.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        #endregion
        #region [GENERIC]

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vLstParams;
            // A DBNull input is sent as [""]. Any other value is cast to object[] outside the try
            // block, so a non-array value throws InvalidCastException unconverted.
            if (pDataIN is DBNull)
            {
                vLstParams = new object[1];
                vLstParams[0] = "";
            }
            else
            {
                vLstParams = (object[])pDataIN;
            }

            try
            {
                object[] dataOUT;
                var retorno = com.Generic(vLstParams, out dataOUT);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                // This method never reconnects: both a dropped connection and a timeout produce
                // the inactivity message after the exception's type name.
                throw new COMException(ce.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #region [NBoDataSalidas]
       
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                // From here on, the methods join the type name and the message with two spaces.
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Its failures follow the same pattern as BuscarFechaServidor: service faults pass
                // their own message through, while dropped connections and timeouts produce the
                // inactivity text.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pdata;
                // Unlike in Generic, the cast here is inside the try block. A non-array
                // pArrPrograma therefore comes back as a COMException with the
                // InvalidCastException type name.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pdata);
                pDataOUT = pdata;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A non-array pDataIN is converted the same way, because the cast sits inside the
                // try block.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Nothing is returned to the caller. Success is signalled only by the absence of a
                // COMException.
                com.AsignaEmpresa((object[])pDataIN);                
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }                
        
        #endregion  
        #region [NBoADO_SQL]
       
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pdata;
                // The service fills pStError on every successful path. On the repeat paths the
                // value comes from the second call.
                var retorno = com.EjecutarSQL((object[])pDataIN, out pdata, out pStError);
                pDataOUT = pdata;
                return retorno;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                // This method uses the same reconnect-and-repeat behaviour as AS_ApplyUpdates, for
                // both communication failures and timeouts.
                InicializaServer();                
                object[] pdata;                
                var retorno = com.EjecutarSQL((object[])pDataIN, out pdata, out pStError);
                pDataOUT = pdata;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pdata;
                var retorno = com.EjecutarSQL((object[])pDataIN, out pdata, out pStError);
                pDataOUT = pdata;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
       
        #endregion
        #endregion
        #region
        private void OnChannelFaulted(object sender, EventArgs e)
        {            
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted proxy is aborted. Any other
                // state gets a graceful Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion
    }
}
