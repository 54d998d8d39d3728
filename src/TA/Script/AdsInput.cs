/*
 * Describes one named data input of a script: its data type, instrument id and timeframe, and for
 * candle inputs a map of named streams. Name and Type changes go through the Changing event, which
 * can veto them, and an accepted Type rebuilds the stream map. The same state is written to a
 * binary stream, rendered as a declaration string and emitted as C# source for the script
 * compiler. Bar values are read through the Owner script by input name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace TA.Script
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AdsInput : IInputSeries
	{
		[XmlIgnore]
		public Guid GUID;

		[NonSerialized]
		private string _name;

		[NonSerialized]
		private DataPointsEnum _type;

		[NonSerialized]
		private int _idfi;

		[NonSerialized]
		[XmlIgnore]
		public ScriptedCode Owner;

		[NonSerialized]
		[XmlIgnore]
		private Dictionary<string, AdsInputStream> Streams;

		[NonSerialized]
		private bool _isForTrading;

		[Browsable(false)]
		public string Name
		{
			get { return _name; }
			set { SetName(value); }
		}

		public virtual void SetNewBarValue(bool newBar)
		{
		}

		private void SetName(string value)
		{
			var cancel = false;
			if (Changing != null)
			{
				// Handlers get the new name with a null type and can set cancel to keep the old
				// name.
				Changing(this, value, null, out cancel);
			}
			if (!cancel)
			{
				_name = value;
			}
		}

		[Browsable(false)]
		public DataPointsEnum Type
		{
			get { return _type; }
			set { SetType(value); }
		}

		private void SetType(DataPointsEnum value)
		{
			var cancel = false;
			if (Changing != null)
			{
				// Here the name argument is empty and the new type is passed, so a handler can
				// tell a type change from a rename.
				Changing(this, String.Empty, value, out cancel);
			}
			if (cancel)
			{
				return;
			}
			_type = value;
			// An accepted Ohlcv type gets one Price-typed stream for each OhlcvStreams name, keyed
			// by that name; any other type gets an empty map.
			Streams = value == DataPointsEnum.Ohlcv
				? Enum.GetNames(typeof (OhlcvStreams)).Select(s => s.ToString()).ToDictionary(key => key, key => new AdsInputStream(this, key, DataPointsEnum.Price))
				: new Dictionary<string, AdsInputStream>();
		}

		private AdsInputStream GetStreamByName(string streamName)
		{
			if (Type != DataPointsEnum.Ohlcv)
			{
				// Non-candle inputs have no streams; for candle inputs, a name outside
				// OhlcvStreams fails in the dictionary lookup instead.
				throw new IndicatorInitException(IndicatorErrors.Input, string.Format("Для входного ряда {0} не определен поток {1}", Name, streamName));
			}
			return Streams[streamName];
		}

		[Browsable(false)]
		public int IdFI
		{
			get { return _idfi; }
			set { _idfi = value; }
		}

		[Browsable(false)]
		public int Timeframe { get; set; }

		[Category("Описание")]
		[DisplayName("Инструмент")]
		[Editor("TA.SecurityEditor, GUI", typeof (UITypeEditor))]
		[Browsable(false)]
		[XmlIgnore]
		public string VirtualSecurity
		{
			// The getter returns the instrument code looked up from IdFI, while the setter expects
			// the numeric id as text.
			get { return ScriptsManager.Instance.DataStorageAccess.GetSecurityCodeByIdfi(IdFI); }
			set { IdFI = int.Parse(value); }
		}

		[Category("Описание")]
		[DisplayName("Таймфрейм")]
		[Editor("TA.TimeframeEditor, GUI", typeof (UITypeEditor))]
		[Browsable(false)]
		[XmlIgnore]
		public string VirtualTimeframe
		{
			get { return GetTimeFrameName(Timeframe); }
			set
			{
				Timeframe = int.Parse(value);
			}
		}

		private string GetTimeFrameName(int value)
		{
			return ScriptsManager.Instance.GetTimeFrameName(value);
		}

		public AdsInput()
		{
			GUID = Guid.NewGuid();
		}

		public AdsInput(string name, int type, int timeframe, string security)
			: this()
		{
			Name = name;
			// The int is narrowed to a signed byte before the enum cast, so only its low byte
			// counts.
			Type = (DataPointsEnum) (sbyte) type;
			Timeframe = timeframe;

			// An empty security code gives the id -1; any other code is resolved to an id through
			// the data storage.
			IdFI = security != "" ? ScriptsManager.Instance.DataStorageAccess.GetIdfiBySecurityCode(security) : -1;
		}

		public AdsInput(string name, int type, int timeframe, int idFi)
			: this()
		{
			Name = name;
			Type = (DataPointsEnum) (sbyte) type;
			Timeframe = timeframe;
			IdFI = idFi;
		}

		public AdsInput(AdsInput template)
			: this(template.Name, (int) template.Type, template.Timeframe, template.VirtualSecurity)
		{
			IsForTrading = template.IsForTrading;
			// When the template's own id differs from the one resolved from its code, the
			// template's id replaces it, unless the template's id is -1.
			if (IdFI != template.IdFI && template.IdFI != -1)
			{
				IdFI = template.IdFI;
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public Attribute[] Attributes
		{
			get { return new Attribute[] {}; }
		}

		public override string ToString()
		{
			return Name;
		}

		public string ToExtendedString()
		{
			var ptype = "";
			switch (Type)
			{
				case DataPointsEnum.Price:
					ptype = "Inputs.Price";
					break;
				case DataPointsEnum.Ohlcv:
					ptype = "Inputs.Candle";
                    break;
				case DataPointsEnum.MoexPrivateVwap:
                    ptype = "Inputs.MPV";
                    break;
				case DataPointsEnum.Fi:
					ptype = "Inputs.FI";
					break;
				case DataPointsEnum.Queue:
					ptype = "Inputs.Queue";
                    break;
				case DataPointsEnum.AllTrades:
					ptype = "Inputs.AllTrade";
					break;
			}
			// For example, input A of type Price, timeframe 5, not for trading, code XYZ gives
			// "A", Inputs.Price, 5, false, "XYZ"; types without a case give an empty type token.
			return string.Format("\"{0}\", {1}, {2}, {3}, \"{4}\"", Name, ptype, Timeframe, IsForTrading.ToString().ToLower(), VirtualSecurity.Trim());
		}

		public static implicit operator string(AdsInput input)
		{
			return input.ToString();
		}

		public double this[int index]
		{
			get
			{
				// Reads the value at the given index from the owning script by this input's name,
				// so Owner must be set first.
				return Owner.GetValue4Doubles(Name, index);
			}
		}

		public double this[AdsFuncParameter index]
		{
			get
			{
				return Owner.GetValue4Doubles(Name, (int)index);
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream Open
		{
			get { return GetStreamByName("Open"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream High
		{
			get { return GetStreamByName("High"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream Low
		{
			get { return GetStreamByName("Low"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream Close
		{
			get { return GetStreamByName("Close"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream OpenInterest
		{
			get { return GetStreamByName("OpenInterest"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream Volume
		{
			get { return GetStreamByName("Volume"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream VolumeAsk
		{
			get { return GetStreamByName("VolumeAsk"); }
		}

		[XmlIgnore]
		[Browsable(false)]
		public AdsInputStream VolumeBid
		{
			get { return GetStreamByName("VolumeBid"); }
		}

		public AdsInput Clone()
		{
			// The copy gets a new GUID, and IdFI is set afterwards so it matches this input even
			// when the code lookup gives another id.
			return new AdsInput(Name, (int) Type, Timeframe, VirtualSecurity){
				IdFI = IdFI
			};
		}

		public void GetSeriesByType(DataPointsEnum ptype, List<AdsInputStream> list)
		{
			// For a Price request, a Price input adds itself and a candle input adds six new
			// streams, without VolumeAsk or VolumeBid; for any other request the input is added
			// only on an exact type match.
			if (ptype == DataPointsEnum.Price)
			{
				switch (Type)
				{
					case DataPointsEnum.Price:
						list.Add(new AdsInputStream(this, Name, ptype));
						break;
					case DataPointsEnum.Ohlcv:
						list.Add(new AdsInputStream(this, "Open", ptype));
						list.Add(new AdsInputStream(this, "High", ptype));
						list.Add(new AdsInputStream(this, "Low", ptype));
						list.Add(new AdsInputStream(this, "Close", ptype));
						list.Add(new AdsInputStream(this, "Volume", ptype));
						list.Add(new AdsInputStream(this, "OpenInterest", ptype));
						break;
				}
			}
			else if (Type == ptype)
			{
				list.Add(new AdsInputStream(this, Name, ptype));
			}
		}

		#region SerializationMembers

		public event InputIsChanging Changing;

		public bool StreamExists(string stream)
		{
			bool res = false;
			switch (Type)
			{
				case DataPointsEnum.Price:
					res = false;
					break;
				case DataPointsEnum.Ohlcv:
					// Accepts the same six names GetSeriesByType lists; every other type, and
					// VolumeAsk or VolumeBid, give false.
					res = stream == "Open" || stream == "High" || stream == "Low"
					      || stream == "Close" || stream == "Volume" || stream == "OpenInterest";
					break;
			}
			return res;
		}

		/// <summary>
		/// Fields are read in the same order Serialize writes them. Name and type go straight to
		/// the fields, so Changing is not raised; the stream map is built from the read type.
		/// </summary>
		public void Deserialize(BinaryReaderNullable reader)
		{
			_name = reader.ReadString();
			_type = (DataPointsEnum) (sbyte) reader.ReadInt32();
			Streams = _type == DataPointsEnum.Ohlcv
				? Enum.GetNames(typeof (OhlcvStreams)).Select(s => s.ToString()).ToDictionary(key => key, key => new AdsInputStream(this, key, DataPointsEnum.Price))
				: new Dictionary<string, AdsInputStream>();
			IdFI = reader.ReadInt32();
			Timeframe = reader.ReadInt32();
			// PeekChar returns -1 at the end of the stream, so data ending after Timeframe still
			// loads and IsForTrading keeps its current value.
			if (reader.PeekChar() != -1)
			{
				IsForTrading = reader.ReadBoolean();
			}
		}

		public void Serialize(BinaryWriterNullable writer)
		{
			writer.Write(_name);
			// The type is written as a full int, and Deserialize reads it back through a signed
			// byte cast.
			writer.Write((int)_type);
			writer.Write(IdFI);
			writer.Write(Timeframe);
			writer.Write(IsForTrading);
		}

		[XmlIgnore]
		[Browsable(false)]
		public byte TypeID { get; set; }

		public virtual string Prepare4Compiler()
		{
			// For an input named Src of type Price, this emits a field __input_Src built with that
			// name and type, plus an Input override that reads the field and writes through
			// SetInput, so Name must work inside an identifier.
			var source = string.Format("AdsInput __input_{0} = new AdsInput()", Name) + @"{ " 
					+ string.Format(@"Name = ""{0}"", Type = DataPointsEnum.{1}", Name, Type) 
				+ @" };";
			source = source + "\npublic override AdsInput Input\n" + @"{ get { return __input_" + Name 
				+ @"; } set { SetInput(__input_" + Name + @", value); } }";
			return source;
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool IsForTrading
		{
			get { return _isForTrading; }
			set
			{
				if (value != _isForTrading)
				{
					_isForTrading = value;
				}
			}
		}

		public void Apply(AdsInput template)
		{
			if (template != null)
			{
				IdFI = template.IdFI;
				Timeframe = template.Timeframe;
				// Type is assigned through the property, so Changing is raised and the stream map
				// is rebuilt; the name is not copied, and a null template changes nothing.
				Type = template.Type;
			}
		}

		#endregion SerializationMembers
	}
}
