/*
 * Device network lookup: IP address strings, the current Wi-Fi SSID and a combined DevWifiInfo.
 */
using DalraRel;

namespace LorsaLin
{
    public interface INetworkService
    {
        string GetIP();
        string GetSSID();
        string GetIPAddress();

        DevWifiInfo GetWifiInfo();
    }
}
