/*
 * Static state shared across scenes: the server host and ping address with their accessors, the
 * selected project, a pending instant code, a code length and endpoint paths that callers append
 * to ServerAddress.
 */
using System.Net.Sockets;
using UnityEngine;

public static class GlobalFunctions
{
    public static string protocolPrefix = "https://";
    public static bool fakeScene;

    public static string instantCode = string.Empty;
    public static string targetNum = string.Empty;

    static string serverIPAddress = "content.example";
    static string serverPingIP = "203.0.113.10";

    public static ProjectObject currentProject;
    public const int codeLength = 8;

    public const string endPoint2 = "/thing/";

    public const string getProjectsEndpoint = "/v1/mproject?projectid=";
    public const string getThingsEndpoint = "/v1/mthing?thingid=";

	/// <summary>
	/// Builds the base URL from protocolPrefix and the current host, so a later SetServerIP changes
	/// every address built afterwards.
	/// </summary>
	public static string ServerAddress()
	{
        return protocolPrefix + serverIPAddress;
	}

    /// <summary>
    /// Returns the bare host, without the protocol prefix.
    /// </summary>
    public static string ServerIP()
    {
        return serverIPAddress;
    }

    public static void SetServerIP(string ip)
    {
        serverIPAddress = ip;
    }

    public static void SetServerPingIP(string ip)
    {
        serverPingIP = ip;
    }

    public static string GetServerPingIP()
    {
        return serverPingIP;
    }
}
