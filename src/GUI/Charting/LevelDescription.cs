using System;
using System.Collections.Generic;
using ChartEngines.Interfaces;
using System.Xml;
using ChartEngines;
using SELRABEX.Common.Helpers;
using System.Drawing;

namespace GUI.Charting
{
    /// <summary>
    /// Описывает горизонтальную линию чарта
    /// </summary>
    public class LevelDescription
    {
        /// <summary>
        /// Номер панели
        /// </summary>
        public int panelIndex;

        /// <summary>
        /// Номер шкалы
        /// </summary>
        public int axisIndex;

        /// <summary>
        /// Величина уровня
        /// </summary>
        public double levelValue;

        /// <summary>
        /// Перо для отрисовки линии
        /// </summary>
        public Pen linePen;

        /// <summary>
        /// Конструктор. Создает новое описание линии на основании значений полей
        /// </summary>
        public LevelDescription(int panel, int axis, double value, Pen pen)
        {
            panelIndex = panel;
            axisIndex = axis;
            levelValue = value;
            linePen = pen;
        }

        /// <summary>
        /// Конструктор. Создает новое описание линии и заполняет его данными из представленной строки
        /// </summary>
        /// <param name="serialized">строка сериализации AsString</param>
        public LevelDescription(string serialized)
        {
            // An empty string yields panel and axis -1, level 0 and no pen.
            panelIndex = -1;
            axisIndex = -1;
            levelValue = 0;
            linePen = null;
            if (serialized == "")
            {
                return;
            }
            // Fields come in the order AsString writes them: panel|axis|value|color
            // name|width|dash style, e.g. "0|1|1.5|Red|1|0" is panel 0, axis 1, level 1.5, a solid
            // red pen of width 1. Fewer than six fields throws.
            var arr = serialized.Split('|');
            panelIndex = int.Parse(arr[0]);
            axisIndex = int.Parse(arr[1]);
            levelValue = double.Parse(arr[2], System.Globalization.CultureInfo.InvariantCulture);
            var color = Color.FromName(arr[3]);
            int argb;
            if (!color.IsKnownColor && int.TryParse(arr[3], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out argb))
            {
                color = Color.FromArgb(argb);
            }
            // The width is parsed with the current culture, matching AsString, which formats the
            // width with the current culture; only the level uses the invariant culture.
            var width = float.Parse(arr[4]);
            var style = (System.Drawing.Drawing2D.DashStyle)int.Parse(arr[5]);
            linePen = new System.Drawing.Pen(color, width);
            linePen.DashStyle = style;
        }

        /// <summary>
        /// Возвращает строку сериализовванного описания линии
        /// </summary>
        public string AsString()
        {
            // '|' separates fields here and '@' separates levels in ListOfLevels.Save, so neither
            // character may appear inside a field.
            return String.Format("{0}|{1}|{2}|{3}|{4}|{5}", panelIndex, axisIndex, levelValue.ToString(System.Globalization.CultureInfo.InvariantCulture), linePen.Color.Name, linePen.Width, (int)linePen.DashStyle);
        }

        /// <summary>
        /// Возвращает признак, что линия имеет те же параметры, что и представленный объект
        /// </summary>
        /// <param name="level">Объект-линия</param>
        /// <returns>true, если представленный объект является такой же линией, что и текущий</returns>
        public bool IsEqual(AcHorizontalLine level)
        {
            // The level value is compared with exact double equality, together with panel, axis
            // and the pen's color, width and dash style.
            return (panelIndex == level.Axis.Panel.PanelIndex) && 
                (axisIndex == level.Axis.AxisIndex) &&
                (levelValue == level.Value) &&
                (linePen.Color == level.Pen.Color) &&
                (linePen.Width == level.Pen.Width) &&
                (linePen.DashStyle == level.Pen.DashStyle);
        }
    }

    /// <summary>
    /// Содержит List со всеми линиями графика
    /// </summary>
    public class ListOfLevels
    {
        /// <summary>
        /// Список линий
        /// </summary>
        public List<LevelDescription> Levels;

        /// <summary>
        /// Конструктор. Создает новый список линий и инициализирует его линиями из представленного чарта
        /// </summary>
        public ListOfLevels(IChartEngine chart)
        {
            Levels = new List<LevelDescription>();
            // Lines are collected from every panel and every axis of the chart.
            foreach (IAcPanel panel in chart.ChartPanels.Values)
            {
                foreach (IAcValueAxis axis in panel.GetAxes())
                {
                    foreach (AcHorizontalLine level in axis.GetPrimitives<AcHorizontalLine>(ChartEngines.Interfaces.PrimitiveTypes.HorizontalLine, true))
                    {
                        Levels.Add(new LevelDescription(panel.PanelIndex, axis.AxisIndex, level.Value, level.Pen));
                    }
                }
            }
        }

        /// <summary>
        /// Инициализирует объект значениями из параметров XMLNode
        /// </summary>
        /// <param name="templateNode">XMLNode</param>
        /// <param name="Name">Имя параметра</param>
        public void Assign(XmlElement templateNode, string Name)
        {
            // An empty or absent value leaves Levels as it was.
            string fieldsData = XmlConfig.ReadValue(templateNode, Name, "");
            if (fieldsData != "")
            {
                Levels = new List<LevelDescription>();
                // A single bad item clears the whole list instead of keeping the levels read
                // before it.
                try
                {
                    var items = fieldsData.Split('@');
                    foreach (var item in items)
                    {
                        Levels.Add(new LevelDescription(item));
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("LevelDescription.Assign", ex, "error");
                    Levels.Clear();
                }
            }
        }

        /// <summary>
        /// Сохраняет значения полей объекта в представленном XmlConfig и XmlNode
        /// </summary>
        /// <param name="config">XmlConfig</param>
        /// <param name="templateNode">XmlNode</param>
        /// <param name="Name">имя параметра</param>
        public void Save(XmlConfig config, XmlElement templateNode, string Name)
        {
            // Levels are joined with '@', e.g. "0|0|1.5|Red|1|0@1|0|20|Gray|2|1". An empty list
            // writes "".
            string fieldsData = "";
            foreach (var tItem in Levels)
            {
                if (fieldsData != "")
                {
                    fieldsData += "@";
                }
                fieldsData += tItem.AsString();
            }

            config.AppendNode(templateNode, Name, fieldsData);
        }

        /// <summary>
        /// Добавляет новую линию в список
        /// </summary>
        /// <param name="panel">Номер панели чарта</param>
        /// <param name="axis">Номер шкалы чарта</param>
        /// <param name="value">Величина уровня</param>
        /// <param name="pen">Перо для отображения линии</param>
        public void AddLevel(int panel, int axis, double value, Pen pen)
        {
            Levels.Add(new LevelDescription(panel, axis, value, pen));
        }

        /// <summary>
        /// Удаляет представленную линию из списка
        /// </summary>
        /// <param name="line">Объект линии</param>
        public void RemoveLevel(AcHorizontalLine line)
        {
            // Only the first matching description is removed, even if several lines are equal.
            LevelDescription description = null;
            foreach (LevelDescription item in Levels)
            {
                if (item.IsEqual(line))
                {
                    description = item;
                    break;
                }
            }
            if (description != null)
            {
                Levels.Remove(description);
            }
        }
    }
}
