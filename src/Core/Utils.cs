/*
 * Static helpers for Base64-encoding a string's UTF-8 bytes, for formatting a millisecond Unix
 * timestamp, and for deriving a device id from a network adapter's MAC address. The metrics
 * service reads GetDeviceId once and sends it with every event.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace Core
{
  public static class Utils
  {
    /// <summary>Кодирует строку Base64</summary>
    /// <param name="stringToEncode">Исходная строка</param>
    public static string Base64EncodeString(string stringToEncode)
    {
      byte[] bytes = StringToBytes(stringToEncode);
      return Convert.ToBase64String(bytes);
    }

    static byte[] StringToBytes(string str)
    {
      return Encoding.UTF8.GetBytes(str);
    }

    /// <summary>
    /// Получить дату в unix формате
    /// </summary>
    public static string GetUnixDate(DateTime dateTime)
    {
      // DateTime.Subtract ignores Kind, so the input is measured from 1970-01-01 as given;
      // 1970-01-02 00:00 yields "86400000".
      var unixTimestamp = (long)(dateTime.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
      return unixTimestamp.ToString();
    }

    /// <summary>Возвращает уникальный идентификатор девайса</summary>
    public static string GetDeviceId()
    {
      var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
      foreach (var nic in networkInterfaces)
      {
        // Looks up each interface's Connection registry key by its Id; an interface with no such
        // key is skipped.
        var key = String.Format(@"SYSTEM\CurrentControlSet\Control\Network\{{4D36E972-E325-11CE-BFC1-08002BE10318}}\{0}\Connection", nic.Id);
        var subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
        if (subKey != null)
        {
          string pnpInstanceId = subKey.GetValue("PnpInstanceID", "").ToString();
          // Returns the MAC of the first interface, in enumeration order, whose PnpInstanceID
          // begins with "PCI"; the Length check keeps Substring from throwing on short values.
          if (pnpInstanceId.Length > 3 &&
              pnpInstanceId.Substring(0, 3) == "PCI")
          {
            return nic.GetPhysicalAddress().ToString();
          }
        }
      }
    
      // If no interface matches, this falls back to the first interface that is up and is not
      // loopback. The result is null if there is none, and PhysicalAddress gives hex digits
      // without separators.
      return NetworkInterface.GetAllNetworkInterfaces()
        .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
        .Select(nic => nic.GetPhysicalAddress().ToString())
        .FirstOrDefault();
    }
  }
}
