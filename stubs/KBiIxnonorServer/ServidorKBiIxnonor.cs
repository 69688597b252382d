// Stand-in: takes the place of the Kactus application server behind IKBiIxnonorWCF.
// Plain, no database: each operation answers from what it received, one console line per call.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KBiIxnonorBD.ServiceReference;

namespace KBiIxnonorServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKBiIxnonor : IKBiIxnonorWCF
    {
        string usuario;
        string empresa;
        List<string> proveedores = new List<string>();

        public static ServiceHost Abrir(int puerto, string servicio)
        {
            var host = new ServiceHost(typeof(ServidorKBiIxnonor));
            host.AddServiceEndpoint(typeof(IKBiIxnonorWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + puerto + "/" + servicio);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string servicio = args.Length > 1 ? args[1] : "KBiIxnonor";
            Abrir(puerto, servicio);
            Console.WriteLine("Servidor KBiIxnonor en net.tcp://127.0.0.1:{0}/{1}", puerto, servicio);
            Thread.Sleep(Timeout.Infinite);
        }

        // Escribe la llamada y exige un ProgramLogin previo en la sesion
        void Entrar(string operacion, params object[] valores)
        {
            Console.WriteLine("{0}({1})", operacion, string.Join(", ", valores));
            if (usuario == null)
                throw new FaultException(operacion + ": no hay sesion iniciada, ejecute ProgramLogin");
        }

        string Proveedor(string operacion, string ProviderName, params object[] valores)
        {
            Entrar(operacion + " " + ProviderName, valores);
            if (!proveedores.Contains(ProviderName))
                proveedores.Add(ProviderName);
            return ProviderName;
        }

        static string Eco(object[] datos)
        {
            return datos.Length + ":" + string.Join("|", datos);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor("AS_ApplyUpdates", ProviderName, MaxErrors);
            ErrorCount = 0;
            OwnerData = Delta;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Eco(Params));
            RecsOut = Params.Length;
            return ProviderName + ";" + CommandText + ";" + Eco(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor("AS_DataRequest", ProviderName, Eco(Data));
            return Eco(Data);
        }

        public object AS_GetProviderNames()
        {
            Entrar("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor("AS_RowRequest", ProviderName, Row, RequestType);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor("AS_Execute", ProviderName, CommandText, Params);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin({0})", Eco(pDataIN));
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario vacio: no se puede iniciar sesion";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Entrar("Generic", Eco(pDataIN));
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Entrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Entrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Entrar("BuscarPathProgramaArreglo", Eco(pArrPrograma), pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = empresa + "/" + pArrPrograma[i] + " " + pStParams + " " + pStTipUsua + pStCodUsua;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Entrar("GenerarRMT", Eco(pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Entrar("AsignaEmpresa", Eco(pDataIN));
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrar("EjecutarSQL", Eco(pDataIN));
            pDataOUT = pDataIN;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            return 0;
        }
    }
}
