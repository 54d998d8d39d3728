/*
 * Reads system information once, when the type is first used. It collects every
 * Win32_ComputerSystem property and the CPU0 maximum clock speed into one private dictionary. The
 * static properties return entries as strings, or an empty string when the dictionary or the entry
 * is missing. Any exception during the read is logged and leaves the dictionary null or partly
 * filled, and IsReady reports whether anything was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SELRABEX.Common.Helpers;

namespace Core.Classes
{
    /// <summary>
    /// Информация о системе
    /// </summary>
    public class ComputerInfoStorage
    {
        /// <summary>
        /// Синглтон
        /// </summary>
        private static readonly ComputerInfoStorage instance;


        /// <summary>
        /// Создание синглтона
        /// </summary>
        static ComputerInfoStorage()
        {
            // The instance is built even if the WMI queries fail, because the constructor catches
            // and logs every exception.
            instance = new ComputerInfoStorage();
        }


        /// <summary>
        /// конструктор
        /// </summary>
        private ComputerInfoStorage()
        {
            try
            {
                using (var system = new ManagementClass("Win32_ComputerSystem"))
                {
                    var systemCollection = system.GetInstances();

                    // The dictionary is created only after GetInstances returns, so an exception
                    // before this point leaves Values null.
                    Values = new Dictionary<string, object>();
                    foreach (var obj in systemCollection)
                    {
                        foreach (var property in obj.Properties)
                        {
                            // If several instances are returned, later ones overwrite properties
                            // of the same name.
                            Values[property.Name] = property.Value;
                        }
                    }
                }

                // Reads only the processor with id CPU0; the value is kept in megahertz.
                using (var mo = new ManagementObject("Win32_Processor.DeviceID='CPU0'"))
                {
                    // The cast requires MaxClockSpeed to be a UInt32, and a failure here still
                    // keeps the system values read above.
                    Values["CpuFrequency"] = Convert.ToInt32((UInt32)mo["MaxClockSpeed"]);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed so that type initialisation never fails; callers see
                // missing values instead.
                LogFileManager.AddError("ComputerInfoStorage constructor failed", ex, "error");
            }
        }


        /// <summary>
        /// Готовность
        /// </summary>
        public static bool IsReady
        {
            // True once at least one property was read, even if the CPU read failed afterwards.
            get { return instance != null && instance.Values != null && instance.Values.Any(); }
        }

        /// <summary>
        /// Значения
        /// </summary>
        private IDictionary<string, object> Values { get; set; }

        /// <summary>
        /// Изготовитель
        /// </summary>
        public static string Manufacturer => instance.GetValue("Manufacturer");

        /// <summary>
        /// Модель
        /// </summary>
        public static string Model => instance.GetValue("Model");

        /// <summary>
        /// Память
        /// </summary>
        public static string TotalPhysicalMemory => instance.GetValue("TotalPhysicalMemory");

        /// <summary>
        /// Тип системы
        /// </summary>
        public static string SystemType => instance.GetValue("SystemType");

        /// <summary>
        /// Число логических процессоров
        /// </summary>
        public static string NumberOfLogicalProcessors => instance.GetValue("NumberOfLogicalProcessors");

        /// <summary>
        /// Число процессоров
        /// </summary>
        public static string NumberOfProcessors => instance.GetValue("NumberOfProcessors");

        /// <summary>
        /// Устройство
        /// </summary>
        public static string DeviceModel => $"{Manufacturer} {Model}";

        /// <summary>
        /// Частота ЦПУ
        /// </summary>
        public static int CpuFrequency => GetCpuFrequency();

        /// <summary>
        /// Returns -1 when the frequency is missing or is not an integer, otherwise megahertz.
        /// </summary>
        private static int GetCpuFrequency()
        {
            var valueStr = instance.GetValue("CpuFrequency");

            if (!int.TryParse(valueStr, out var value))
                return -1;

            return value;
        }

        /// <summary>
        /// Values are returned as their ToString form, so numbers such as memory size come back as
        /// text.
        /// </summary>
        private string GetValue(string name)
        {
            if (Values == null)
                return string.Empty;

            if (!Values.TryGetValue(name, out var val))
                return string.Empty;

            return val.ToString();
        }
    }
}
