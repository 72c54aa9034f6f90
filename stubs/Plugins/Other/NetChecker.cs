// Stand-in for the NetChecker plugin (internet reachability): the machine's real network state.
using System.Net.NetworkInformation;

public class NetChecker
{
	public static readonly NetChecker Instance = new NetChecker();

	public bool isNetVerified()
	{
		return NetworkInterface.GetIsNetworkAvailable();
	}
}
