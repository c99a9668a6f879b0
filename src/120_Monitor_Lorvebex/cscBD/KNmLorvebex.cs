/*
 * Implements the Midas.IAppServer calls and the extra session calls for COM clients by forwarding
 * each one to a WCF channel. It turns COM variants such as DBNull or single values into the object
 * arrays the contract expects, and turns failures into COMException. Set_Appserver must run first
 * to build the channel; ProgramLogin then keeps its input so InicializaServer can rebuild the
 * channel and replay the login. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and retry
 * once on communication or timeout errors, and AS_DataRequest, AS_GetProviderNames, AS_GetParams
 * and AS_RowRequest do so only on communication errors.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KactusDiscovery;

namespace KNmLorvebexBD
{
    /// <summary>
    /// Registered for COM with a fixed class GUID and ProgId. AutoDual also exposes the public
    /// members through a generated dual class interface, not only through IKNmLorvebex.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A7CF80BC-7970-46A5-B4FD-7E43D6071AA2")]
    [ProgId("KNmLorvebexBD.KNmLorvebex")]
    public class KNmLorvebex : IKNmLorvebex, Midas.IAppServer, System.IDisposable
    {
        //WCF
        ServiceReference.IKNmLorvebexWCF com;
        /// <summary>
        /// Fixed Spanish notice that the inactivity time was exceeded and the user must log in
        /// again. It is appended to the exception type name when a communication or timeout error
        /// is not retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        //Para mantener la sesión activa
        object g_data_in;
        /// <summary>
        /// Output slot for the login replayed in InicializaServer.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Error text of the replayed login; InicializaServer throws it as a COMException when that
        /// login returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so InicializaServer can build a new channel to the same server
        /// and port.
        /// </summary>
        string g_Servidor;
        string g_Puerto;

        /// <summary>
        /// COM creation needs a public parameterless constructor. It builds no channel, so
        /// Set_Appserver must be called before any service method.
        /// </summary>
        public KNmLorvebex() { }

        #region"Inicialización Appserver"
        /// <summary>
        /// Rebuilds the channel from the saved server and port, then replays the last login with
        /// the saved input before a retry; both must come from earlier Set_Appserver and
        /// ProgramLogin calls. Only a return of 1 counts as failure. A login that itself hits a
        /// communication or timeout error returns 0, so no exception is thrown here, and the
        /// caller's retry then runs on the new channel.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_Servidor, g_Puerto);
            int lnValue = this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (lnValue == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        #endregion

        #region "Midas"
        /// <summary>
        /// Forwards the update delta and returns the service result, with null replaced by
        /// DBNull.Value so the COM caller gets a database null. On a communication or timeout error
        /// it reconnects through InicializaServer and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object oRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRes == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return oRes;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // above the CommunicationException clause. Otherwise a fault reported by the
                // service would trigger a reconnect instead of being passed on.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, so an exception it throws is not caught
                // by the clauses below and leaves the method without being wrapped in
                // COMException.
                InicializaServer();
                object oRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRes == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return oRes;
                }
            }
            catch (System.TimeoutException)
            {

                // A timeout gets the same treatment as a communication error: reconnect, then one
                // retry.
                InicializaServer();
                object oRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRes == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return oRes;
                }
            }
            catch (Exception eC)
            {
                // The text is the exception's full type name followed directly by its message,
                // with no separator.
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// The contract takes Params as object[], so a single COM value is wrapped in a one-element
        /// array. For example, Params = 5 gives {5}, DBNull gives {""}, and null gives {null},
        /// while an array is passed through as it is. A null CommandText is sent as an empty
        /// string.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] g_Matrix;
            if (Params is object[])
            {
                g_Matrix = (object[])Params;
            }
            else
            {
                g_Matrix = new object[1];
                g_Matrix[0] = Params;
            }

            try
            {
                object oRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_Matrix, ref OwnerData);
                // The array the service returns through ref is not copied back, so after a
                // successful call the caller's Params is the empty string.
                Params = "";
                return oRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reuses the g_Matrix built above for the single retry after reconnecting.
                InicializaServer();
                object oRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_Matrix, ref OwnerData);
                Params = "";
                return oRes;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object oRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_Matrix, ref OwnerData);
                Params = "";
                return oRes;
            }

            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// Any Data other than DBNull is cast straight to object[], and that cast sits outside the
        /// try. A non-array value therefore throws InvalidCastException unwrapped, while DBNull is
        /// sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] g_Matrix;
            if (!(Data is System.DBNull))
            {
                g_Matrix = (object[])Data;
            }
            else
            {
                g_Matrix = new object[1];
                g_Matrix[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, g_Matrix);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, g_Matrix);
            }
            catch (System.TimeoutException exTT)
            {
                // A timeout is not retried here; the caller gets the exception type name followed
                // by the inactivity notice.
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// A communication error is retried once after reconnecting. A timeout is reported with the
        /// inactivity notice.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; values the service writes to OwnerData reach
        /// the caller through ref.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; Row is passed as received, with no
        /// conversion to an array.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        /// <summary>
        /// Unlike the other Midas calls, a communication error is not retried; its own message is
        /// passed on in the COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CeX1)
            {
                throw new System.Runtime.InteropServices.COMException(CeX1.Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }

        #endregion "Midas"

        /// <summary>
        /// Saves the input in g_data_in first, so InicializaServer can replay this login later even
        /// if the cast below fails. The returned code comes straight from the service.
        /// Communication and timeout errors do not throw: they return 0, with p_data_out set to 0
        /// and the error text in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] g_Matrix;

            try
            {
                g_data_in = p_data_in;
                g_Matrix = (object[])p_data_in;
                int lnRetorno;

                // g_Matrix serves as both input and output: the service's output array replaces
                // the local reference and is handed back as p_data_out.
                lnRetorno = com.ProgramLogin(g_Matrix, out g_Matrix, out p_txtError);
                p_data_out = g_Matrix;
                return lnRetorno;
            }
            catch (System.ServiceModel.FaultException exF)
            {
                throw new System.Runtime.InteropServices.COMException(exF.Message);
            }
            catch (System.ServiceModel.CommunicationException exCom)
            {
                p_data_out = 0;
                p_txtError = exCom.Message;
                return 0;
            }
            catch (System.TimeoutException exTT)
            {
                p_data_out = 0;
                p_txtError = exTT.Message;
                return 0;
            }
            catch (Exception eC)
            {
                // Other errors, including an input that is not an object[], become a COMException
                // carrying only the message, without the type name used elsewhere.
                throw new System.Runtime.InteropServices.COMException(eC.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as {""}, and any other input is cast to object[] outside the try,
        /// so a wrong type throws InvalidCastException unwrapped. No error is retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_DatosIN;
            if (pDataIN is System.DBNull)
            {
                p_DatosIN = new object[1];
                p_DatosIN[0] = "";
            }
            else
            {
                p_DatosIN = (object[])pDataIN;
            }

            try
            {
                object[] p_DatosOUT;
                int g_retorno;
                g_retorno = com.Generic(p_DatosIN, out p_DatosOUT);
                pDataOUT = p_DatosOUT;
                return g_retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                // The message is the type name followed directly by the inactivity notice, with no
                // separator.
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + eC.Message);
            }
        }


        /// <summary>
        /// Returns the server's date and time with no retry. Communication and timeout errors carry
        /// the inactivity notice after two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + "  " + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }

        }

        /// <summary>
        /// Same handling as BuscarFechaServidor: no retry, and the message parts are separated by
        /// two spaces.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + "  " + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }

        }

        /// <summary>
        /// Casts pArrPrograma to object[] inside the try, so a wrong type becomes a COMException;
        /// the service's output array is returned through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_DatosOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_DatosOUT);
                pDataOUT = p_DatosOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + "  " + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged. The cast to object[] is inside the try,
        /// so a wrong type becomes a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + "  " + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }
        }

        /// <summary>
        /// Same handling as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {            
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ceex)
            {
                throw new System.Runtime.InteropServices.COMException(Ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTT)
            {
                throw new System.Runtime.InteropServices.COMException(exTT.GetType().FullName + "  " + Message);
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }
        }

        /// <summary>
        /// Records the server and port for reconnects and assigns a new channel built by
        /// ServiceWrapper from them. Every other method uses com, so this must run first.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_Servidor = pStServidor;
            g_Puerto = pStPuerto;
            com = new ServiceWrapper<ServiceReference.IKNmLorvebexWCF>(pStServidor, pStPuerto).Channel;
        }

        #region "Alertas"
        private void OnChannelFaulted(object sender, EventArgs e)
        { }

        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, so it is aborted; otherwise it is
        /// closed. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends the input as object[] and returns the service's code, output array and error text.
        /// Like AS_ApplyUpdates, it reconnects and retries once on communication or timeout errors.
        /// A wrong input type throws InvalidCastException inside the try and becomes a
        /// COMException.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_DatosOUT;
                int g_retorno;
                g_retorno = com.EjecutarSQL((object[])pDataIN, out p_DatosOUT, out pStError);
                pDataOUT = p_DatosOUT;
                return g_retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] p_DatosOUT;
                int g_retorno;
                g_retorno = com.EjecutarSQL((object[])pDataIN, out p_DatosOUT, out pStError);
                pDataOUT = p_DatosOUT;
                return g_retorno;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] p_DatosOUT;
                int g_retorno;
                g_retorno = com.EjecutarSQL((object[])pDataIN, out p_DatosOUT, out pStError);
                pDataOUT = p_DatosOUT;
                return g_retorno;
            }
            catch (Exception eC)
            {
                throw new System.Runtime.InteropServices.COMException(eC.GetType().FullName + "  " + eC.Message);
            }
        }
    }
}
