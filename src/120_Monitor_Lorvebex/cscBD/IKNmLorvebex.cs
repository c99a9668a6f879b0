/*
 * Declares the COM-visible interface, under a fixed GUID, that COM clients use for the non-Midas
 * session calls. Array arguments are typed as object so a COM variant can carry them, and the
 * implementing class casts them to object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KNmLorvebexBD
{
    [ComVisible(true)]
    [Guid("3121E8D8-D3D1-4EC1-B2C3-723E13742DFF")]
    public interface IKNmLorvebex
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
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
