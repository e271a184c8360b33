/*
 * Exposes a COM-creatable class that forwards each call to a WCF service channel, turns the
 * loosely typed arguments COM clients pass into the object arrays the contract expects, and
 * reports failures as COMException. Set_Appserver has to run first: it builds the channel and
 * keeps its two arguments. ProgramLogin keeps its input, so InicializaServer can later rebuild the
 * channel and sign in again with the same data. Several methods use that path after a
 * CommunicationException and repeat the call once; the rest only report the failure. Dispose
 * closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;

namespace Workflow
{
    /// <summary>
    /// ProgId is the name late-bound COM clients use to create the object. AutoDual makes COM
    /// generate a class interface covering every public member, including the AS_ methods from
    /// IAppServer. Changing the Guid or ProgId breaks clients that are already registered against
    /// them.
    /// </summary>
    [ProgId("KWfNflujBD.KWfNfluj")]
    [Guid("4223660C-48E2-4F13-BC9F-3420158DF2B3")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class WorkflowClient : IWorkflowClient, IAppServer, IDisposable
    {
        #region Metodos ADO

        /// <summary>
        /// Appended after an exception's type name when a timeout or connection failure is
        /// reported. The AS_ methods join them with no separator; the later methods put two spaces
        /// between them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Created by Set_Appserver and replaced on each reconnect. Until then it is null, so a
        /// call made earlier fails inside the try with a NullReferenceException, which the general
        /// catch wraps.
        /// </summary>
        private ServiceReference.IWorkflowService com;

        /// <summary>
        /// Input of the last ProgramLogin call. InicializaServer replays it to sign in again after
        /// rebuilding the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Outputs of the re-login done by InicializaServer. g_Txterror supplies the text of the
        /// COMException raised when that login returns 0.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to build a new
        /// channel.
        /// </summary>
        private string g_valueA; private string g_valueB;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is swapped for DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (obj == null)
                {
                    obj = DBNull.Value;
                }

                return obj;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // first. Otherwise server faults would trigger a reconnect and a retry instead of
                // being reported.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, signs in again, then repeats the call once. An exception
                // from this second attempt is thrown inside a catch block, so the sibling clauses
                // below do not wrap it and it reaches the caller unchanged.
                InicializaServer();
                object obj = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                {
                    obj = DBNull.Value;
                }

                return obj;
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the server may already have applied the update.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other exception reports its type name followed directly by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Params comes in as a single object and is reshaped into an array before the call. After
        /// a successful call, first try or retry, Params is handed back as "" rather than as the
        /// array the service returned.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull first becomes "", then is wrapped like any other non-array value. For
            // example, Params = 5 is sent as { 5 } and DBNull as { "" }, while an object[] is sent
            // as is.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] temp;
            if (Params is object[])
            {
                temp = (object[])Params;
            }
            else
            {
                temp = new object[1];
                temp[0] = Params;
            }

            try
            {
                var response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref temp, ref OwnerData);
                Params = "";

                return response;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref temp, ref OwnerData);
                Params = "";

                return response;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ methods, a timeout here also triggers a reconnect and a
                // single repeat of the read.
                InicializaServer();
                var response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref temp, ref OwnerData);
                Params = "";

                return response;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }


        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] temp;
            // DBNull is sent as { "" }. Any other value must be an object[], and because this cast
            // runs before the try, a non-array surfaces as InvalidCastException, not COMException.
            if (!(Data is DBNull))
            {
                temp = (object[])Data;
            }
            else
            {
                temp = new object[1];
                temp[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, temp);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, temp);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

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
                // Same single reconnect and retry as AS_ApplyUpdates; timeouts are reported using
                // Message.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures are reported rather than retried, with only the exception
                // message and no type name.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        #endregion
        #region MetodosPropios

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // Stored before the call, so even a failed sign-in replaces the data
                // InicializaServer will replay.
                this.g_data_in = p_data_in;
                // The cast runs inside the try. A non-array argument therefore reaches the general
                // catch and is reported with its message only.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;

                int response = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);

                p_data_out = pDataOUT;

                return response;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection problems do not throw here. The method returns 0, with the boxed
                // integer 0 as output and the exception text as the error. InicializaServer relies
                // on that 0 to raise its own COMException.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;

                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Arrpdata;
            // DBNull stands for no input and is sent as { "" }. Other values are cast to object[]
            // before the try, so a non-array throws InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                Arrpdata = new object[1];
                Arrpdata[0] = "";
            }
            else
            {
                Arrpdata = (object[])pDataIN;
            }


            try
            {
                object[] pDataOUTlocal;
                int retCod = com.Generic(Arrpdata, out pDataOUTlocal);
                pDataOUT = pDataOUTlocal;
                return retCod;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No retry here: connection failures and timeouts alike are reported as the type
                // name followed by Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the type name and the text are separated by two spaces.
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                // The cast runs inside the try, so a non-array argument is reported as a
                // COMException naming InvalidCastException.
                object[] pPrograma = (object[])pArrPrograma;
                object[] pDataOUTlocal;
                 com.BuscarPathProgramaArreglo(pPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTlocal);
                pDataOUT = pDataOUTlocal;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {

            int iRetval;

            try
            {
                // Same as above: a bad argument type becomes a COMException instead of escaping as
                // a cast error.
                object[] pDataINEnMemoria = (object[])pDataIN;

                iRetval = com.GenerarRMT(pDataINEnMemoria);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


            // Reached only after a successful call, since every catch clause throws, which is what
            // makes iRetval definitely assigned here.
            return iRetval;
        }


        #region Funciones de actividad

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                // The input must be an object[]; the service call returns nothing, so success is
                // shown only by the absence of an exception.
                object[] pDataINEnMemoria = (object[])pDataIN;

                com.AsignaEmpresa(pDataINEnMemoria);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            int iRetval;

            try
            {
                object[] pDataINEnMemoria = (object[])pDataIN;
                object[] pDataOUTenMemoria;

                iRetval = com.EjecutarSQL(pDataINEnMemoria, out pDataOUTenMemoria, out pStError);

                pDataOUT = pDataOUTenMemoria;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                // Reconnects, signs in again, recasts the input and repeats the statement once.
                // The result is returned straight from this block, and an exception from the
                // repeat escapes unwrapped.
                InicializaServer();
                object[] pDataINEnMemoria = (object[])pDataIN;
                
                object[] pDataOUTenMemoria;

                iRetval = com.EjecutarSQL(pDataINEnMemoria, out pDataOUTenMemoria, out pStError);

                pDataOUT = pDataOUTenMemoria;

                return iRetval;

            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the server may already have run the statement.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


            // Reached only when the first attempt succeeds.
            return iRetval;
        }


        /// <summary>
        /// Precondition: Set_Appserver and ProgramLogin must both have run, since this replays
        /// their stored arguments. Called only from catch blocks, so its own COMException replaces
        /// the original communication error.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_valueA, g_valueB);

            // A sign-in result of 0 is a failure, so the retried call is not attempted and the
            // server's error text is raised to the COM caller instead.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 0)
            {
                throw new COMException(g_Txterror);
            }
        }



        #endregion



        #endregion

        /// <summary>
        /// Also records both values for InicializaServer. The channel is used through the contract
        /// interface; the IClientChannel casts serve only for Abort, Close and State.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The old channel, if any, is aborted before it is replaced.
            if (this.com != null)
            {
                ((IClientChannel)this.com).Abort();
            }
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IWorkflowService>(valueA, valueB).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted channel is aborted instead. Any
                // other state gets an orderly Close.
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
    }


    /// <summary>
    /// COM clients bound to this interface depend on its Guid and on the order of its members, so
    /// changing either breaks them. The AS_ methods are not listed; COM reaches them through
    /// IAppServer or the class's AutoDual interface.
    /// </summary>
    [Guid("B47C12CD-4A80-41C3-A554-51E3BAB55532")]
    [ComVisible(true)]
    public interface IWorkflowClient
    {
        /// <summary>
        /// Must be called before any other member, since it creates the channel the others use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
}
