/*
 * Runs the KBiIxnonor client end to end against an in-process ServidorKBiIxnonor reached over
 * net.tcp on 127.0.0.1. xUnit builds a new instance of the class for each test, so the constructor
 * opens a fresh host on a port of its own and Dispose closes it. Tests that drop the connection
 * close or reopen that same host through the host field. Nuevo only points a client at the host,
 * while Conectar also logs in as ADMIN, since the server refuses other calls in a session before
 * ProgramLogin. Expected values are traced from the server's echo replies, and server faults are
 * expected to reach the client as COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KBiIxnonorBD;
using KBiIxnonorServer;
using Xunit;

namespace KBiIxnonorBD.Tests
{
    // Cada prueba abre su propio servidor: el listener net.tcp de Mono pierde a veces una conexion nueva tras cerrar otra
    public class KBiIxnonorTests : IDisposable
    {
        /// <summary>
        /// Shared by all instances. Each instance takes the next value atomically, so the first
        /// gets 18091 and no two instances share a port, even when they are built in parallel.
        /// </summary>
        static int ultimoPuerto = 18090;
        int puerto = Interlocked.Increment(ref ultimoPuerto);
        /// <summary>
        /// Replaced in the reconnection test, so Dispose closes whichever host is current.
        /// </summary>
        ServiceHost host;

        public KBiIxnonorTests()
        {
            host = Abrir(puerto);
        }

        public void Dispose()
        {
            host.Close();
        }

        // Mono tarda unos segundos en liberar el puerto de un host cerrado
        static ServiceHost Abrir(int puerto)
        {
            // Retries while the port is still held. The filter lets attempts 0 to 29 sleep one
            // second and try again, and a failure on attempt 30 propagates, giving at most 31
            // tries over about 30 seconds.
            for (int intento = 0; ; intento++)
            {
                try { return ServidorKBiIxnonor.Abrir(puerto, "KBiIxnonor"); }
                catch (Exception) when (intento < 30) { Thread.Sleep(1000); }
            }
        }

        /// <summary>
        /// Only sets the address and does not log in, so the session starts with no user.
        /// </summary>
        KBiIxnonor Nuevo()
        {
            var kactus = new KBiIxnonor();
            kactus.Set_Appserver("127.0.0.1:" + puerto, "KBiIxnonor");
            return kactus;
        }

        KBiIxnonor Conectar()
        {
            var kactus = Nuevo();
            object datos;
            string error;
            // Fails the calling test at once if login does not return 0.
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ADMIN" }, out datos, out error));
            return kactus;
        }

        [Fact]
        public void Set_Appserver_conecta_y_ProgramLogin_devuelve_el_usuario()
        {
            using (var kactus = Nuevo())
            {
                object datos;
                string error;
                Assert.Equal(0, kactus.ProgramLogin(new object[] { "ADMIN" }, out datos, out error));
                Assert.Equal(new object[] { "ADMIN" }, datos);
            }
        }

        [Fact]
        public void ProgramLogin_rechazado_devuelve_1_y_el_texto_del_servidor()
        {
            using (var kactus = Nuevo())
            {
                object datos;
                string error;
                // An empty user makes the server return 1 with its message.
                Assert.Equal(1, kactus.ProgramLogin(new object[] { "" }, out datos, out error));
                Assert.Contains("Usuario vacio", error);
                host.Close();
                // With the host closed, the failure is expected to come back as result 1 rather
                // than as an exception.
                Assert.Equal(1, kactus.ProgramLogin(new object[] { "ADMIN" }, out datos, out error));
            }
        }

        [Fact]
        public void BuscarFechaServidor_da_la_fecha_del_servidor()
        {
            using (var kactus = Conectar())
                Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_y_BuscarPathProgramaArreglo()
        {
            using (var kactus = Conectar())
            {
                kactus.AsignaEmpresa(new object[] { "EMP01" });
                object rutas;
                // Each path is company + "/" + program + " " + params + " " + type and code run
                // together, for example EMP01/NOMINA -x AADMIN.
                kactus.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "-x", "A", "ADMIN", out rutas);
                Assert.Equal(new object[] { "EMP01/NOMINA -x AADMIN", "EMP01/PERSONAL -x AADMIN" }, rutas);
            }
        }

        [Fact]
        public void ActualizarSalidas_antes_del_login_es_COMException_con_el_texto_de_la_falla()
        {
            using (var kactus = Nuevo())
            {
                // The server throws a FaultException for a session with no user, and the test
                // expects a COMException that keeps the fault text.
                var ex = Assert.Throws<COMException>(() => kactus.ActualizarSalidas("NOMINA"));
                Assert.Contains("no hay sesion iniciada", ex.Message);
                object datos;
                string error;
                kactus.ProgramLogin(new object[] { "ADMIN" }, out datos, out error);
                // Same client and session after login, so the call now gets past the session check
                // and returns normally.
                kactus.ActualizarSalidas("NOMINA");
            }
        }

        [Fact]
        public void Generic_envia_los_datos_y_DBNull_como_un_item_vacio()
        {
            using (var kactus = Conectar())
            {
                object datos;
                Assert.Equal(2, kactus.Generic(new object[] { "a", 5 }, out datos));
                Assert.Equal(new object[] { "a", 5 }, datos);
                // DBNull.Value is expected to be sent as one empty item, so the server counts 1
                // and echoes back {""}.
                Assert.Equal(1, kactus.Generic(DBNull.Value, out datos));
                Assert.Equal(new object[] { "" }, datos);
            }
        }

        [Fact]
        public void GenerarRMT_envia_los_datos()
        {
            using (var kactus = Conectar())
                Assert.Equal(3, kactus.GenerarRMT(new object[] { "EMP01", 2026, 12 }));
        }

        [Fact]
        public void EjecutarSQL_devuelve_la_respuesta_del_servidor()
        {
            using (var kactus = Conectar())
            {
                object datos;
                string error;
                // 0 means the first item was a non-empty string. The server echoes the data back
                // unchanged.
                Assert.Equal(0, kactus.EjecutarSQL(new object[] { "delete from t" }, out datos, out error));
                Assert.Equal(new object[] { "delete from t" }, datos);
            }
        }

        [Fact]
        public void Lecturas_MIDAS_por_proveedor()
        {
            using (var kactus = Conectar())
            {
                int registros;
                object parametros = new object[] { "P1", 2 }, propietario = "";
                // The echo of {P1, 2} is "2:P1|2", joined after the provider and the command text
                // with ";".
                Assert.Equal("dsp;select 1;2:P1|2", kactus.AS_GetRecords("dsp", -1, out registros, 0, "select 1", ref parametros, ref propietario));
                parametros = DBNull.Value;
                // A null command text and DBNull parameters are expected to reach the server as
                // empty text and one empty item, which gives "dsp;;1:". The ref parameters are
                // expected to come back as an empty string.
                Assert.Equal("dsp;;1:", kactus.AS_GetRecords("dsp", -1, out registros, 0, null, ref parametros, ref propietario));
                Assert.Equal("", parametros);
                Assert.Equal("dspParams", kactus.AS_GetParams("dspParams", ref propietario));
                // The server returns Row and writes RequestType into OwnerData, which is why
                // propietario becomes 3.
                Assert.Equal("fila", kactus.AS_RowRequest("dspFila", "fila", 3, ref propietario));
                Assert.Equal(3, propietario);
                Assert.Equal("2:a|b", kactus.AS_DataRequest("dspDatos", new object[] { "a", "b" }));
                Assert.Equal("1:", kactus.AS_DataRequest("dspDatos", DBNull.Value));
                // Each provider is listed once, in order of first use in this session. dsp was
                // used twice but appears once.
                Assert.Equal("dsp,dspParams,dspFila,dspDatos", kactus.AS_GetProviderNames());
            }
        }

        [Fact]
        public void Escrituras_MIDAS_por_proveedor()
        {
            using (var kactus = Conectar())
            {
                int errores;
                object propietario = "";
                // The server returns null, which is expected here as DBNull.Value, and copies the
                // delta into OwnerData.
                Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("dsp", new byte[] { 1, 2, 3 }, -1, out errores, ref propietario));
                Assert.Equal(new byte[] { 1, 2, 3 }, propietario);
                object parametros = "P1";
                kactus.AS_Execute("dsp", "exec p", ref parametros, ref propietario);
                // The server stores CommandText in OwnerData.
                Assert.Equal("exec p", propietario);
            }
        }

        [Fact]
        public void Conexion_perdida_reconecta_en_EjecutarSQL_y_avisa_en_Generic()
        {
            using (var kactus = Conectar())
            {
                host.Close();
                // The new host starts a new session with no user. A result of 0 below therefore
                // means the client is expected to reconnect and log in again before running the
                // SQL.
                host = Abrir(puerto);
                object datos;
                string error;
                Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 2" }, out datos, out error));
                Assert.Equal(new object[] { "select 2" }, datos);
                host.Close();
                // With no host to reach, Generic is expected to throw with the client's inactivity
                // timeout text instead of succeeding.
                var ex = Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out datos));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            }
        }

        [Fact]
        public void Dispose_cierra_la_conexion()
        {
            var kactus = Conectar();
            kactus.Dispose();
            object datos;
            // Once the client is disposed, calls are expected to fail as COMException.
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out datos));
        }
    }
}
