// Stand-in: takes the place of the type-library import of Delphi's midas.dll,
// holding only the IAppServer members that KBiIxnonor implements.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref Object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref Object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);
    }
}
