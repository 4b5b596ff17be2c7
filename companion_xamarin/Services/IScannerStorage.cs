/*
 * Storage contract for Devices keyed by bAddr: read one or all, create, delete and query
 * connection state.
 */
using companion_xamarin.Models;
using System.Collections.Generic;

namespace companion_xamarin.Services
{ 
    public interface IScannerStorage
    {
        Device Get(string bAddr);
        List<Device> GetAll();
        bool GetConnectionState(string bAddr);
        Device Create(Device input);
        bool Delete(string bAddr);
    }
}
