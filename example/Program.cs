// Plays the Delphi MIDAS client: mono Example.exe [servidor host:puerto] [servicio] [usuario]
using System;
using KBiIxnonorBD;

class Program
{
    static void Main(string[] args)
    {
        string servidor = args.Length > 0 ? args[0] : "127.0.0.1:8090";
        string servicio = args.Length > 1 ? args[1] : "KBiIxnonor";
        string usuario = args.Length > 2 ? args[2] : "ADMIN";
        using (var kactus = new KBiIxnonor())
        {
            kactus.Set_Appserver(servidor, servicio);
            object datos;
            string error;
            int login = kactus.ProgramLogin(new object[] { usuario }, out datos, out error);
            Console.WriteLine("ProgramLogin: {0} {1}", login, login == 0 ? ((object[])datos)[0] : error);
            if (login != 0)
                return;
            // Sets the company that later program path lookups put in front of each program name.
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: EMP01");
            Console.WriteLine("BuscarFechaServidor: {0}", kactus.BuscarFechaServidor());
            int registros;
            object parametros = new object[] { "P1" }, propietario = "";
            // Against ServidorKBiIxnonor, registros comes back as the number of parameters, 1, and
            // paquete as "dspEmpleados;select * from empleados;1:P1".
            object paquete = kactus.AS_GetRecords("dspEmpleados", -1, out registros, 0, "select * from empleados", ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: {0} ({1})", paquete, registros);
            int sql = kactus.EjecutarSQL(new object[] { "update empleados set activo = 'S'" }, out datos, out error);
            Console.WriteLine("EjecutarSQL: {0} {1}", sql, sql == 0 ? ((object[])datos)[0] : error);
        }
    }
}
