/*
 * Network checks: CheckSocketConnection tests whether a TCP connection to an address and port
 * opens within a timeout, and GetNetworkIP returns the device's first IPv4 address.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DalraRel;

namespace LorsaLin
{
    public static class Networking
    {
        public static async Task<Outcome<bool, System.Exception>> CheckSocketConnection(IPAddress ip, int port, int mSecTimeOut = 5000)
        {
            var tcpClient = new TcpClient();

            try
            {
                // Wait returns false if the connect is still pending after mSecTimeOut
                // milliseconds and true if it finished; a refused connection surfaces as an
                // exception from Wait and becomes an error Outcome below that keeps only the
                // message.
                return await Task.Run(() => new Outcome<bool, System.Exception>(tcpClient.ConnectAsync(ip, port).Wait(mSecTimeOut)));
            }
            catch (RemoteException e)
            {
                return new Outcome<bool, System.Exception>(new System.Exception(e.Message));
            }
            catch (System.Exception e)
            {
                return new Outcome<bool, System.Exception>(new System.Exception(e.Message));
            }
            finally
            {
                // The client is closed whether or not it connected.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }
        }

        public static async Task<IPAddress> GetNetworkIP()
        {
            try
            {
                IPAddress[] hostaddr = await Dns.GetHostAddressesAsync(Dns.GetHostName());
                if (hostaddr != null)
                {
                    foreach (IPAddress item in hostaddr)
                    {
                        // Only IPv4 addresses are returned and IPv6 entries are skipped; null
                        // comes back when none exist, or when the lookup throws, after the error
                        // is passed to App.TrackError.
                        if (item.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return item;
                        }
                    }
                }

                return null;
            }
            catch (System.Exception e)
            {
                App.TrackError(e);
                return null;
            }
        }
    }
}
