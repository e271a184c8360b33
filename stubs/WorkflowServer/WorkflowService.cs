// Stand-in for the workflow application server, which is not rebuilt here: it hosts the project's
// contract over net.tcp and answers every call from the call's own input, writing one line a call.
using System;
using System.Linq;
using System.ServiceModel;
using Workflow.ServiceReference;

namespace WorkflowServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class WorkflowService : IWorkflowService
    {
        static string[] providers;
        string user;
        string company;

        public static ServiceHost Open(string address, string service, string[] providerNames)
        {
            providers = providerNames;
            var host = new ServiceHost(typeof(WorkflowService));
            host.AddServiceEndpoint(typeof(IWorkflowService), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/" + service);
            host.Open();
            return host;
        }

        static string Show(object value)
        {
            var items = value as object[];
            return items != null ? "{" + string.Join(", ", items.Select(Show)) + "}" : value == null ? "null" : value.ToString();
        }

        void Log(string operation, object[] inputs)
        {
            Console.WriteLine("{0}{1}({2})", company == null ? "" : "[" + company + "] ", operation, string.Join(", ", inputs.Select(Show)));
        }

        void Enter(string operation, params object[] inputs)
        {
            Log(operation, inputs);
            if (user == null)
                throw new FaultException(operation + ": the session has not signed in");
        }

        void EnterProvider(string operation, string providerName, params object[] inputs)
        {
            Enter(operation, new object[] { providerName }.Concat(inputs).ToArray());
            if (!providers.Contains(providerName))
                throw new FaultException("Unknown provider: " + providerName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = "";
            var name = Convert.ToString(pDataIN[0]);
            if (name == "")
            {
                pStError = "The user is missing";
                return 0;
            }
            user = name;
            pDataOUT = new object[] { user };
            return 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            EnterProvider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            EnterProvider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return string.Join("|", new object[] { CommandText }.Concat(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            EnterProvider("AS_DataRequest", ProviderName, Data);
            return string.Join("|", Data);
        }

        public object AS_GetProviderNames()
        {
            Enter("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            EnterProvider("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            EnterProvider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            EnterProvider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Enter("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Enter("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Enter("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Enter("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Enter("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Enter("AsignaEmpresa", pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Enter("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = "";
            var statement = Convert.ToString(pDataIN[0]);
            if (statement == "")
            {
                pStError = "The statement is empty";
                return 0;
            }
            pDataOUT = new object[] { statement };
            return 1;
        }
    }
}
