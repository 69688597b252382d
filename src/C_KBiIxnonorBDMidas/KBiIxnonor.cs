/*
 * Exposes a WCF service to COM clients: the Midas IAppServer provider calls and the IKBiIxnonor
 * operations are forwarded one-to-one to a channel typed to IKBiIxnonorWCF. COM variants are
 * adapted for the contract (DBNull and scalars are wrapped in object arrays, null results become
 * DBNull), and every failure leaving a method as a handled exception becomes a COMException.
 * Set_Appserver must run first to create the channel. ProgramLogin records the login payload so
 * that InicializaServer can replay both steps. That replay rebuilds the session after
 * communication failures, and the failed call is then repeated once. Dispose closes or aborts the
 * channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Midas;
using KBiIxnonorBD.ServiceReference;
using KactusDiscovery;

namespace KBiIxnonorBD
{
    [Guid("746DB8BF-CEB9-4B07-8645-62B9CF94B802")]
    [ProgId("KBiIxnonorBD.KBiIxnonor")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KBiIxnonor : IKBiIxnonor, IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception type name when a timeout or communication failure is not
        /// retried; it tells the user the inactivity time was exceeded and to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs, and replaced on each later call to it, including the
        /// calls made by InicializaServer.
        /// </summary>
        IKBiIxnonorWCF com;
        /// <summary>
        /// The login payload saved by ProgramLogin and replayed by InicializaServer; the two fields
        /// below only receive the replayed login's results.
        /// </summary>
        Object g_data_in;
        Object g_data_out;
        string g_Txterror;
        /// <summary>
        /// The last arguments given to Set_Appserver, kept so that InicializaServer can rebuild the
        /// channel to the same endpoint.
        /// </summary>
        string g_servidor;
        string g_servicio;

        public KBiIxnonor() { }


        /// <summary>
        /// Rebuilds the channel, then repeats the saved login. A result of 1 is ProgramLogin's
        /// failure code, which its own communication and timeout handlers also return, so that
        /// result is raised with the server's text instead of letting the caller retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(this.g_servidor, this.g_servicio);

            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
                throw new COMException(this.g_Txterror);

        }

        #region IAppServer Members
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            // FaultException is caught before CommunicationException because it derives from it;
            // with the order reversed, server faults would be treated as a lost connection and
            // retried.
            try
            {
                Object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced with DBNull.Value, which COM interop marshals as a
                // null variant.
                return valor ?? DBNull.Value;
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                this.InicializaServer();
                // The retry runs inside the catch block, so a second failure leaves the method
                // unwrapped rather than passing through the later catch blocks.
                Object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return valor ?? DBNull.Value;
            }
            catch (TimeoutException e)
            {
                this.InicializaServer();
                Object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return valor ?? DBNull.Value;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // The contract receives a string, so a null command text is sent as empty.
            if (CommandText == null)
                CommandText = "";

            // A COM null becomes "" here and is then wrapped below, so DBNull is sent as [""]; a
            // scalar such as 5 is sent as [5], and an existing array is passed through unchanged.
            if (Params is DBNull)
                Params = "";

            object[] parametros;
            if (Params is object[] && !(Params is DBNull))
                parametros = (object[])Params;
            else
            {
                parametros = new Object[1];
                parametros[0] = Params;
            }

            try
            {
                Object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // The caller's Params is reset to an empty string; the array returned through the
                // ref argument stays in the local variable.
                Params = "";
                return valor;
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                Object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return valor;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                Object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return valor;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] parametros;
            // The cast happens before the try, so non-array data throws InvalidCastException to
            // the caller without the COMException wrapping; DBNull is sent as [""].
            if (!(Data is DBNull))
                parametros = (object[])Data;
            else
            {
                parametros = new Object[1];
                parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (TimeoutException e)
            {
                // Only communication failures are retried here; a timeout ends the call with the
                // inactivity message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                // Unlike the other provider calls, AS_Execute never reconnects: communication
                // failures and timeouts both end the call as COMException.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException en)
            {
                throw new COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region IKBiIxnonor Members

        public void Set_Appserver(String servidor, String servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            // Assigns a fresh channel from ServiceWrapper on every call; the previous channel is
            // simply replaced.
            com = new ServiceWrapper<IKBiIxnonorWCF>(servidor, servicio).Channel;

        }

        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Saved before the cast and the remote call, so a failed login still leaves this
                // payload as the one that InicializaServer replays.
                this.g_data_in = p_data_in;
                object[] parametros = (object[])p_data_in;

                Object[] pDataOUT;
                int valor = com.ProgramLogin(parametros, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return valor;
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                // Connection failures are reported through the return value (1, with 0 as output
                // and the exception text) rather than thrown; InicializaServer relies on this
                // code.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] parametros;

            // DBNull is sent as [""]; any other non-array value fails the cast below, outside the
            // try, and reaches the caller as InvalidCastException.
            if (pDataIN is DBNull)
            {
                parametros = new Object[1];
                parametros[0] = "";
            }
            else
            {
                parametros = (object[])pDataIN;
            }

            try
            {
                Object[] retorno;
                int valor = com.Generic(parametros, out retorno);
                pDataOUT = retorno;
                return valor;
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                // Generic never reconnects; both connection failures and timeouts surface as the
                // exception type name followed by the inactivity message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                // These methods put two spaces between the type name and the message, unlike the
                // provider calls above.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument is reported as a
                // COMException that starts with System.InvalidCastException.
                object[] parametros = (object[])pArrPrograma;
                object[] retorno;
                com.BuscarPathProgramaArreglo(parametros, pStParams, pStTipUsua, pStCodUsua, out retorno);
                pDataOUT = retorno;
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                return com.GenerarRMT(parametros);
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                com.AsignaEmpresa(parametros);
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] valor;
                int respuesta = com.EjecutarSQL(parametros, out valor, out pStError);
                pDataOUT = valor;
                return respuesta;
            }
            catch (FaultException en)
            {
                throw new System.Runtime.InteropServices.COMException(en.Message);
            }
            catch (CommunicationException)
            {
                // pDataIN is cast again because the try block's locals are out of scope here; the
                // retry uses the channel and login just rebuilt.
                this.InicializaServer();
                object[] parametros = (object[])pDataIN;
                object[] valor;
                int respuesta = com.EjecutarSQL(parametros, out valor, out pStError);
                pDataOUT = valor;
                return respuesta;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] parametros = (object[])pDataIN;
                object[] valor;
                int respuesta = com.EjecutarSQL(parametros, out valor, out pStError);
                pDataOUT = valor;
                return respuesta;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposing more than once repeats Close or Abort on the same channel, since com is never
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // WCF channels are cast to IClientChannel to reach their state. Close on a faulted
                // channel throws, so a faulted channel is aborted instead, and healthy channels
                // get an orderly close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion
    }
}
