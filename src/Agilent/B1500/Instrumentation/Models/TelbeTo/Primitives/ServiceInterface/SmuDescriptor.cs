using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Identifies one SMU of a configuration by its kind (the qualifier) and its number.
	/// </summary>
	/// <remarks>
	/// <para>The text form is the unit name: "SMU<i>n</i>" for a real SMU (either model
	/// family), "VSMU<i>n</i>" for a virtual SMU and "NSMU<i>n</i>" for a null SMU, <i>n</i>
	/// being the number (0 or more, no sign, no leading zeros). The datum names follow the same
	/// pattern: "V<i>n</i>"/"I<i>n</i>", "VV<i>n</i>"/"VI<i>n</i>", "NV<i>n</i>"/"NI<i>n</i>".</para>
	/// <para>Two descriptors are equal when their unit names are equal, so a descriptor parsed
	/// from text finds the unit in a map whatever model family the unit has.</para>
	/// <para>In XML a descriptor is one element whose text is the unit name and whose
	/// <c>Qualifier</c> attribute is the kind's name, so the kind survives a save and restore.</para>
	/// </remarks>
	public class SmuDescriptor : SpaSmuDescriptor, IXmlSerializable
	{
		#region Fields
		/// <summary>
		/// Name of the XML attribute that holds the kind's name.
		/// </summary>
		private const string QualifierAttribute = "Qualifier";

		/// <summary>
		/// Text of every real SMU's unit name before the number.
		/// </summary>
		private const string UnitPrefix = "SMU";

		/// <summary>
		/// One qualifier of each kind, shared by the descriptors this class creates.
		/// </summary>
		private static readonly HpSmuQualifier hpQualifier = new HpSmuQualifier();
		private static readonly Hp2910SmuQualifier hp2910Qualifier = new Hp2910SmuQualifier();
		private static readonly VirtualSmuQualifier virtualQualifier = new VirtualSmuQualifier();
		private static readonly NullSmuQualifier nullQualifier = new NullSmuQualifier();

		/// <summary>
		/// The SMU's kind; never null.
		/// </summary>
		private SmuQualifier qualifier;

		/// <summary>
		/// The SMU's number; 0 or more.
		/// </summary>
		private int number;
		#endregion

		#region Constructors, factories
		/// <summary>
		/// Initializes a virtual SMU descriptor numbered 0; the XML serializer uses it before it
		/// reads the saved descriptor in.
		/// </summary>
		private SmuDescriptor()
			: this(virtualQualifier, 0)
		{
		}

		/// <summary>
		/// Initializes a descriptor of the given kind and number.
		/// </summary>
		/// <param name="qualifier">Kind of the SMU.</param>
		/// <param name="number">Number of the SMU, 0 or more.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="number"/> is negative.</exception>
		private SmuDescriptor(SmuQualifier qualifier, int number)
		{
			if (number < 0)
			{
				throw new ArgumentOutOfRangeException("number", number, "An SMU number is 0 or more.");
			}
			this.qualifier = qualifier;
			this.number = number;
		}

		/// <summary>
		/// Creates the descriptor of an SMU of the B2901/B2902 family.
		/// </summary>
		/// <param name="number">Number of the SMU, 0 or more.</param>
		/// <returns>A descriptor named "SMU<i>number</i>".</returns>
		public static SmuDescriptor CreateHp(int number)
		{
			return new SmuDescriptor(hpQualifier, number);
		}

		/// <summary>
		/// Creates the descriptor of an SMU of the B2911/B2912 family.
		/// </summary>
		/// <param name="number">Number of the SMU, 0 or more.</param>
		/// <returns>A descriptor named "SMU<i>number</i>".</returns>
		public static SmuDescriptor CreateHp2910(int number)
		{
			return new SmuDescriptor(hp2910Qualifier, number);
		}

		/// <summary>
		/// Creates the descriptor of the virtual SMU numbered 0, the one a setup holds before it
		/// is given a real SMU.
		/// </summary>
		/// <returns>A descriptor named "VSMU0".</returns>
		public static SmuDescriptor CreateVirtual()
		{
			return CreateVirtual(0);
		}

		/// <summary>
		/// Creates the descriptor of a virtual SMU.
		/// </summary>
		/// <param name="number">Number of the SMU, 0 or more.</param>
		/// <returns>A descriptor named "VSMU<i>number</i>".</returns>
		public static SmuDescriptor CreateVirtual(int number)
		{
			return new SmuDescriptor(virtualQualifier, number);
		}

		/// <summary>
		/// Creates the descriptor of a null SMU.
		/// </summary>
		/// <param name="number">Number of the SMU, 0 or more.</param>
		/// <returns>A descriptor named "NSMU<i>number</i>".</returns>
		public static SmuDescriptor CreateNullSmu(int number)
		{
			return new SmuDescriptor(nullQualifier, number);
		}

		/// <summary>
		/// Converts a unit name to its descriptor. "SMU<i>n</i>" gives a descriptor of the
		/// B2901/B2902 kind, which equals the descriptor of SMU <i>n</i> of either family.
		/// </summary>
		/// <param name="text">A unit name as <see cref="ToString"/> writes it.</param>
		/// <returns>The descriptor the name stands for.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="text"/> is null.</exception>
		/// <exception cref="FormatException"><paramref name="text"/> is not an SMU unit name.</exception>
		public static SmuDescriptor Parse(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			SmuQualifier kind;
			string rest;
			if (text.StartsWith("V" + UnitPrefix, StringComparison.Ordinal))
			{
				kind = virtualQualifier;
				rest = text.Substring(UnitPrefix.Length + 1);
			}
			else if (text.StartsWith("N" + UnitPrefix, StringComparison.Ordinal))
			{
				kind = nullQualifier;
				rest = text.Substring(UnitPrefix.Length + 1);
			}
			else if (text.StartsWith(UnitPrefix, StringComparison.Ordinal))
			{
				kind = hpQualifier;
				rest = text.Substring(UnitPrefix.Length);
			}
			else
			{
				throw new FormatException("Not an SMU unit name: \"" + text + "\".");
			}

			return new SmuDescriptor(kind, ParseNumber(text, rest));
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the qualifier that tells the kind of the SMU.
		/// </summary>
		public SmuQualifier Qualifier
		{
			get { return this.qualifier; }
		}

		/// <summary>
		/// Gets the datum name of the SMU's voltage: "V<i>n</i>", "VV<i>n</i>" or "NV<i>n</i>".
		/// </summary>
		public override string VName
		{
			get { return this.GetKindPrefix() + "V" + this.GetNumberText(); }
		}

		/// <summary>
		/// Gets the datum name of the SMU's current: "I<i>n</i>", "VI<i>n</i>" or "NI<i>n</i>".
		/// </summary>
		public override string IName
		{
			get { return this.GetKindPrefix() + "I" + this.GetNumberText(); }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Returns a copy of this descriptor.
		/// </summary>
		/// <returns>A new descriptor of the same kind and number.</returns>
		public SmuDescriptor Clone()
		{
			return new SmuDescriptor(this.qualifier, this.number);
		}

		/// <summary>
		/// Tells whether the given object is an SMU descriptor with the same unit name.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>True when both name the same unit.</returns>
		public override bool Equals(object obj)
		{
			SmuDescriptor other = obj as SmuDescriptor;
			return other != null && string.Equals(this.ToString(), other.ToString(), StringComparison.Ordinal);
		}

		/// <summary>
		/// Returns a hash code that agrees with <see cref="Equals(object)"/>.
		/// </summary>
		/// <returns>The hash code of the unit name.</returns>
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Returns the unit name: "SMU<i>n</i>", "VSMU<i>n</i>" or "NSMU<i>n</i>".
		/// </summary>
		/// <returns>The unit name, which <see cref="Parse"/> reads back.</returns>
		public override string ToString()
		{
			return this.GetKindPrefix() + UnitPrefix + this.GetNumberText();
		}

		/// <summary>
		/// Returns the qualifier for the <see cref="ISmuDescriptor"/> view.
		/// </summary>
		/// <returns>The SMU's qualifier.</returns>
		protected override ISmuQualifier GetSmuQualifier()
		{
			return this.qualifier;
		}
		#endregion

		#region IXmlSerializable
		/// <summary>
		/// Returns null: the descriptor has no schema of its own.
		/// </summary>
		/// <returns>Always null.</returns>
		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the descriptor from its element: the unit name as text and the kind's name as
		/// the <c>Qualifier</c> attribute (when absent, the kind the name implies).
		/// </summary>
		/// <param name="reader">Reader positioned on the descriptor's element.</param>
		/// <exception cref="FormatException">The element holds no SMU unit name or an unknown kind.</exception>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			string kindName = reader.GetAttribute(QualifierAttribute);
			SmuDescriptor parsed = Parse(reader.ReadElementContentAsString().Trim());

			SmuQualifier kind = parsed.qualifier;
			if (kindName != null)
			{
				kind = FindKind(kindName);
				if (!kind.GetType().Equals(parsed.qualifier.GetType())
					&& !(kind is Hp2910SmuQualifier && parsed.qualifier is HpSmuQualifier))
				{
					throw new FormatException("The SMU kind \"" + kindName + "\" does not match the unit name \"" + parsed + "\".");
				}
			}

			this.qualifier = kind;
			this.number = parsed.number;
		}

		/// <summary>
		/// Writes the unit name as the element's text and the kind's name as its
		/// <c>Qualifier</c> attribute.
		/// </summary>
		/// <param name="writer">Writer positioned inside the descriptor's element.</param>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString(QualifierAttribute, this.qualifier.Name);
			writer.WriteString(this.ToString());
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Returns the text put before the names of this kind: "V" (virtual), "N" (null) or
		/// nothing (a real SMU).
		/// </summary>
		private string GetKindPrefix()
		{
			if (this.qualifier is VirtualSmuQualifier)
			{
				return "V";
			}
			if (this.qualifier is NullSmuQualifier)
			{
				return "N";
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the number as invariant decimal text.
		/// </summary>
		private string GetNumberText()
		{
			return this.number.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads the number part of a unit name: decimal digits only, no leading zero unless it is
		/// "0", within the range of <see cref="int"/>.
		/// </summary>
		/// <param name="text">The whole unit name, for the message.</param>
		/// <param name="digits">The part after the prefix.</param>
		private static int ParseNumber(string text, string digits)
		{
			bool wellFormed = digits.Length > 0 && (digits.Length == 1 || digits[0] != '0');
			for (int i = 0; wellFormed && i < digits.Length; i++)
			{
				wellFormed = digits[i] >= '0' && digits[i] <= '9';
			}

			int number;
			if (!wellFormed || !int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out number))
			{
				throw new FormatException("Not an SMU unit name: \"" + text + "\".");
			}
			return number;
		}

		/// <summary>
		/// Returns the shared qualifier whose name is given.
		/// </summary>
		/// <param name="name">Name of a kind.</param>
		/// <exception cref="FormatException">No kind has this name.</exception>
		private static SmuQualifier FindKind(string name)
		{
			SmuQualifier[] kinds = { hpQualifier, hp2910Qualifier, virtualQualifier, nullQualifier };
			foreach (SmuQualifier kind in kinds)
			{
				if (kind.Name == name)
				{
					return kind;
				}
			}
			throw new FormatException("Unknown SMU kind: \"" + name + "\".");
		}
		#endregion
	}
}
