using System;
using System.Runtime.InteropServices;

namespace AppServerBridge
{
    /// <summary>
    /// The interface Guid is part of the COM contract. Changing it breaks clients compiled against
    /// it.
    /// </summary>
    [Guid("32D8553E-A5D2-423C-A653-B8C0CA632AC3")]
    [ComVisible(true)]
    public interface IServerGateway
    {            
        /// <summary>
        /// This must be called before any other member, because every call goes through the channel
        /// it creates.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Realiza el Login del programa en el servidor
        /// </summary>
        /// <param name="p_data_in">Datos de entrada del Login</param>
        /// <param name="p_data_out">Retorna el resultado de las validaciones</param>        
        /// <param name="p_txtError">Retorna el msj de error de la validacion del usuario.</param>      
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Passing DBNull is accepted and sent as a single empty-string parameter.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);        
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
