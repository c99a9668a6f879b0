using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace KNmLorvebexBD.Tests
{
    // Drives a real KNmLorvebex, as the Delphi client does, against the stand-in application server hosted in-process.
    public class KNmLorvebexTests : IDisposable
    {
        ServiceHost host;
        KNmLorvebex lorvebex = new KNmLorvebex();
        object dataOut;
        string error;
        object ownerData;
        int count;

        /// <summary>
        /// Port 0 makes the OS pick a free loopback port, which is read back and released for the
        /// host. The return value is ProgramLogin's code, which is 0 when both login values are
        /// non-empty strings.
        /// </summary>
        int Conectar(double idleSeconds, params object[] login)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Start(port, idleSeconds);
            lorvebex.Set_Appserver("localhost", port.ToString());
            return lorvebex.ProgramLogin(login, out dataOut, out error);
        }

        /// <summary>
        /// Reads host, so every test must call Conectar first. TrasDispose leaves the client to be
        /// disposed a second time here, and that call must not throw for the test to pass.
        /// </summary>
        public void Dispose()
        {
            lorvebex.Dispose();
            host.Abort();
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuario_OElTextoDelServidor()
        {
            Assert.Equal(0, Conectar(600, "ana", "secreto"));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", error);

            Assert.Equal(1, lorvebex.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void LlamadasMidas_LleganAlServidor()
        {
            Conectar(600, "ana", "secreto");
            object parameters = DBNull.Value;
            // DBNull.Value reaches the server as a one-element array. RecsOut is its length, 1,
            // and the element joins to an empty string, which leaves the trailing colon.
            // parameters comes back as an empty string.
            Assert.Equal("Empleados:select 1:", lorvebex.AS_GetRecords("Empleados", -1, out count, 0, "select 1", ref parameters, ref ownerData));
            Assert.Equal(1, count);
            Assert.Equal("", parameters);

            Assert.Equal(DBNull.Value, lorvebex.AS_ApplyUpdates("Cargos", "delta", 0, out count, ref ownerData));
            Assert.Equal(0, count);
            Assert.Equal("delta", ownerData);

            Assert.Equal("Cargos:", lorvebex.AS_DataRequest("Cargos", DBNull.Value));
            Assert.Equal("Sedes", lorvebex.AS_GetParams("Sedes", ref ownerData));
            Assert.Equal("Sedes:7:2", lorvebex.AS_RowRequest("Sedes", 7, 2, ref ownerData));
            parameters = null;
            lorvebex.AS_Execute("Sedes", "borrar", ref parameters, ref ownerData);
            Assert.Equal("Sedes:borrar", parameters);
            // Names are recorded in the order of their first use in this session, so reordering
            // the calls above changes this string.
            Assert.Equal("Empleados,Cargos,Sedes", lorvebex.AS_GetProviderNames());
        }

        [Fact]
        public void ServiciosDelServidor_Responden()
        {
            Conectar(600, "ana", "secreto");
            Assert.Equal(2, lorvebex.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);
            Assert.InRange(lorvebex.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            lorvebex.BuscarPathProgramaArreglo(new object[] { "KNm", "KEm" }, "-p", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "KNm -p", "KEm -p" }, (object[])dataOut);
            Assert.Equal(3, lorvebex.GenerarRMT(new object[] { 1, 2, 3 }));
            lorvebex.AsignaEmpresa(new object[] { "01" });
            lorvebex.ActualizarSalidas("KNm");

            Assert.Equal(0, lorvebex.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal(1, lorvebex.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("SQL vacío", error);
        }

        [Fact]
        public void SesionInactiva_SeRecuperaSoloDondeSeReintenta()
        {
            Conectar(1, "ana", "secreto");
            object parameters = DBNull.Value;
            Thread.Sleep(2000);
            // This succeeds only if the client logs in again on a new session, because a new
            // per-session service instance starts logged out. The null CommandText and the empty
            // Params give the two colons.
            Assert.Equal("Empleados::", lorvebex.AS_GetRecords("Empleados", -1, out count, 0, null, ref parameters, ref ownerData));

            // This login fails on its empty password, and the next recovery is expected to reuse
            // these values and fail with the login message.
            lorvebex.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error);
            Thread.Sleep(2000);
            COMException ex = Assert.Throws<COMException>(() => lorvebex.AS_GetRecords("Empleados", -1, out count, 0, null, ref parameters, ref ownerData));
            Assert.Equal("Usuario o clave no válidos", ex.Message);

            Thread.Sleep(2000);
            ex = Assert.Throws<COMException>(() => lorvebex.Generic(DBNull.Value, out dataOut));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void FalloDelServidor_LlegaComoCOMException()
        {
            Conectar(600, "ana", "secreto");
            object parameters = null;
            COMException ex = Assert.Throws<COMException>(() => lorvebex.AS_Execute("Empleados", "", ref parameters, ref ownerData));
            Assert.Equal("Comando vacío", ex.Message);
        }

        [Fact]
        public void TrasDispose_UnaLlamadaLanzaCOMException()
        {
            Conectar(600, "ana", "secreto");
            lorvebex.Dispose();
            Assert.Throws<COMException>(() => lorvebex.GenerarRMT(new object[] { 1 }));
        }
    }
}
