/*
 * COM contract for the KBiIxnonor class. Each member is forwarded to the matching operation of the
 * WCF service, with COM Object arguments cast to or from object arrays.
 */
using System;
using Midas;
using System.Runtime.InteropServices;

namespace KBiIxnonorBD
{
	[ComVisible(true)]
	[Guid("2DD693B0-A141-47BA-BFAF-1F9104463D7F")]
	public interface IKBiIxnonor
	{
		/// <summary>
		/// Call this first: the implementation builds its service channel here, and every other
		/// member goes through that channel.
		/// </summary>
		void Set_Appserver(String servidor, String servicio);
		int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
		int Generic(Object pDataIN, out Object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(String pStCodProg);
		void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
		int GenerarRMT(Object pDataIN);
		void AsignaEmpresa(Object pDataIN);
		int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
	}
}
