// Stand-in for the application server: the maker's WCF back end behind IKNmLorvebexWCF can't be had here.
// It answers every call from the call's own input, so that KNmLorvebexBD can run against it.
// Values typed object that it returns are strings, numbers or null: Mono's WCF can't carry an object[] in them.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmLorvebexBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class LorvebexService : IKNmLorvebexWCF
    {
        public static double IdleSeconds = 600;
        DateTime lastCall = DateTime.MinValue;
        bool loggedIn;
        List<string> providerNames = new List<string>();

        // Una sesión inactiva por más de IdleSeconds se aborta, como hace el servidor real.
        void Check(bool needsLogin, string providerName = null)
        {
            DateTime now = DateTime.Now;
            bool idle = lastCall != DateTime.MinValue && (now - lastCall).TotalSeconds > IdleSeconds;
            lastCall = now;
            if (idle)
            {
                OperationContext.Current.Channel.Abort();
                throw new CommunicationObjectAbortedException("Sesión inactiva");
            }
            if (needsLogin && !loggedIn)
            {
                throw new FaultException("Sesión no iniciada");
            }
            if (providerName != null && !providerNames.Contains(providerName))
            {
                providerNames.Add(providerName);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check(false);
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            loggedIn = true;
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Check(true, ProviderName);
            ErrorCount = 0;
            OwnerData = Delta;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Check(true, ProviderName);
            RecsOut = Params.Length;
            return ProviderName + ":" + CommandText + ":" + string.Join(",", Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Check(true, ProviderName);
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Check(true);
            return string.Join(",", providerNames);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Check(true, ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Check(true, ProviderName);
            return ProviderName + ":" + Row + ":" + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Check(true, ProviderName);
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("Comando vacío");
            }
            Params = ProviderName + ":" + CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Check(true);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Check(true);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Check(true);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Check(true);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + " " + pStParams;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Check(true);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Check(true);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check(true);
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "SQL vacío";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static ServiceHost Start(int port, double idleSeconds)
        {
            LorvebexService.IdleSeconds = idleSeconds;
            ServiceHost host = new ServiceHost(typeof(LorvebexService));
            host.AddServiceEndpoint(typeof(IKNmLorvebexWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + port + "/IKNmLorvebexWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            double idleSeconds = args.Length > 1 ? double.Parse(args[1]) : LorvebexService.IdleSeconds;
            Start(port, idleSeconds);
            Console.WriteLine("Servidor de aplicaciones (stand-in) escuchando en net.tcp://localhost:" + port + "/IKNmLorvebexWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
