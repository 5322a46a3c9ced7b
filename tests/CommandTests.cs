/*
 * Exercises the command layer without a session. Command objects are built from their properties
 * and checked against the exact text from ToCommandString and the header from PeekMnemonic. Reply
 * parsers get token arrays in the shapes the instruments send. The status-byte, enable-register
 * and binary-number types are then checked bit by bit. Each test builds its own objects, so no
 * state passes between tests.
 */
using System;
using System.Globalization;
using System.Threading;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Xunit;

namespace Tests
{
	/// <summary>
	/// L3: the message texts and mnemonics the code relies on, the reply parsers, the status byte
	/// and the binary data format.
	/// </summary>
	public class CommandTests
	{
		[Fact]
		public void MessagesCarryChannelParametersAndTheMnemonicsTheSessionsMatch()
		{
			// Saves the thread culture so the finally block can put it back. German culture uses a
			// comma as the decimal separator, so the expected "0.5" shows that messages are
			// written without regard to the current culture.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// The expected header SOUR2 shows that this ChannelWithFrame writes the number 2,
				// while Channel.Ch1 below gives SOUR1.
				IAsciiCommand command = new SourVoltImm { Channel = new ChannelWithFrame(1, 2, ModuleSlot.Slot2), Source = 0.5 };
				Assert.Equal(":SOUR2:VOLT 0.5", command.ToCommandString());
				// PeekMnemonic drops the space and the value, leaving only the header.
				Assert.Equal(":SOUR2:VOLT", command.PeekMnemonic());
				// 1e-5 comes out in exponent form as 1E-05 rather than as fixed decimals.
				Assert.Equal(":SOUR1:VOLT 1E-05", new SourVoltImm { Channel = Channel.Ch1, Source = 1e-5 }.ToCommandString());
			}
			finally
			{
				// Restored in finally so that a failed assertion does not leave the German culture
				// on the thread.
				Thread.CurrentThread.CurrentCulture = culture;
			}
			// With no Channel set, ToCommandString throws InvalidOperationException instead of
			// writing a header without a number.
			Assert.Throws<InvalidOperationException>(() => new SourVoltImm { Source = 1 }.ToCommandString());

			Init init = new Init(new ChannelCollection(new[] { Channel.Ch1, Channel.Ch2 }));
			// A channel list is written after the header as "(@1,2)", with the numbers separated
			// by commas.
			Assert.Equal(":INIT (@1,2)", init.ToCommandString());
			Assert.Equal(":INIT", init.PeekMnemonic());
			// For queries the mnemonic keeps the question mark, and for TrigTranTimMinQ it also
			// keeps the fixed MIN argument.
			Assert.Equal(":SYST:ERR?", new SystErrQ().PeekMnemonic());
			Assert.Equal(":TRIG:TRAN:TIM? MIN", new TrigTranTimMinQ().PeekMnemonic());
			SensDataQ data = new SensDataQ { Channel = Channel.Ch2, Count = 1 };
			Assert.Equal(":SENS2:DATA? CURR,1", data.ToCommandString());
			// The message of SensDataQ carries "?", but its mnemonic has none, unlike SystErrQ
			// above.
			Assert.DoesNotContain("?", data.PeekMnemonic());
		}

		[Fact]
		public void SweepAndPulseSetupsWriteTheirMessages()
		{
			// Negative values keep their sign and decimals.
			Assert.Equal(":SOUR1:VOLT:STAR -1.5", new SourVoltStar { Channel = Channel.Ch1, Start = -1.5 }.ToCommandString());
			Assert.Equal(":SOUR1:VOLT:POIN 11", new SourVoltPoin { Channel = Channel.Ch1, Points = 11 }.ToCommandString());
			// The enum type picks the text: LogSweepMode gives LOG and LinearSweepMode gives LIN,
			// whatever the member is.
			Assert.Equal(":SOUR1:SWE:SPAC LOG", new SourSweSpac { Channel = Channel.Ch1, Mode = LogSweepMode.Double }.ToCommandString());
			Assert.Equal(":SOUR1:SWE:SPAC LIN", new SourSweSpac { Channel = Channel.Ch1, Mode = LinearSweepMode.Double }.ToCommandString());
			// SourSweSta writes the member instead: Double gives DOUB and Single gives SING, from
			// either enum type.
			Assert.Equal(":SOUR1:SWE:STA DOUB", new SourSweSta { Channel = Channel.Ch1, Mode = LinearSweepMode.Double }.ToCommandString());
			Assert.Equal(":SOUR1:SWE:STA SING", new SourSweSta { Channel = Channel.Ch1, Mode = LogSweepMode.Single }.ToCommandString());
			// SweepRangingModes.Single is written as BEST, so the text does not follow the member
			// name.
			Assert.Equal(":SOUR1:SWE:RANG BEST", new SourSweRang { Channel = Channel.Ch1, Mode = SweepRangingModes.Single }.ToCommandString());
			// List values are joined by commas with no spaces, and whole numbers are written
			// without a decimal point.
			Assert.Equal(":SOUR1:LIST:VOLT 0,0.5,1", new SourListVolt { Channel = Channel.Ch1, Sources = new[] { 0, 0.5, 1 } }.ToCommandString());
			Assert.Equal(":SOUR2:FUNC:SHAP PULS", new SourFuncShapPuls { Channel = Channel.Ch2 }.ToCommandString());
			// 1e-4 is written as 0.0001, but 5e-5 below is written as 5E-05.
			Assert.Equal(":SOUR2:PULS:WIDT 0.0001", new SourPulsWidt { Channel = Channel.Ch2, Width = 1e-4 }.ToCommandString());
			Assert.Equal(":SOUR2:PULS:DEL 5E-05", new SourPulsDel { Channel = Channel.Ch2, Delay = 5e-5 }.ToCommandString());
		}

		[Fact]
		public void RepliesParseInEveryFormTheInstrumentsSend()
		{
			// The code parses with or without a leading plus sign, and the message with or without
			// quotes.
			Assert.Equal(0, SystErrQR.Parse(new[] { "0", "No Error." }).Code);
			SystErrQR none = SystErrQR.Parse(new[] { "+0", "\"No error\"" });
			Assert.Equal(0, none.Code);
			Assert.Equal("No error", none.Message);
			// The comma inside the message split the reply into three tokens. Parse joins every
			// token after the code back with a comma, the space coming from the second token, and
			// strips the outer quotes.
			SystErrQR error = SystErrQR.Parse(new[] { "-222", "\"Data out of range", " value too big\"" });
			Assert.Equal(-222, error.Code);
			Assert.Equal("Data out of range, value too big", error.Message);
			// An empty reply has no code, so Parse throws FormatException.
			Assert.Throws<FormatException>(() => SystErrQR.Parse(new string[0]));

			// An array as long as the Fields enum but holding only nulls still parses, and
			// Revision is null rather than an exception.
			Assert.Null(IdnQR.Parse(new string[Enum.GetValues(typeof(IdnQR.Fields)).Length]).Revision);
			// A reply with only two fields is accepted and leaves Revision null.
			Assert.Null(IdnQR.Parse(new[] { "Keysight Technologies", "B2902A" }).Revision);
			// The fourth field is the revision, with its leading space trimmed.
			Assert.Equal("3.0.1", IdnQR.Parse(new[] { "Keysight Technologies", "B2902A", "MY1", " 3.0.1" }).Revision);

			string[] slots = { "0,B2902A,1", "0,B2902A,1" };
			// Parse trims the spaces around each comma-separated item, so ComposeResponse gives
			// back the compact strings of the expected array.
			Assert.Equal(slots, UntQR.ComposeResponse(UntQR.Parse(new[] { "0, B2902A ,1", "0,B2902A,1" })));
			// An entry with two items instead of three throws FormatException.
			Assert.Throws<FormatException>(() => UntQR.Parse(new[] { "0,B2902A" }));
		}

		[Fact]
		public void StatusBitsAndBinaryValuesReadAsTheInstrumentSendsThem()
		{
			// IEEE 488.2 bit numbering: 0x10 sets only bit 4, which OutputBuffer reads.
			// EventStatus reads bit 5 (value 32), so it stays false here.
			Assert.True(new StatusByte(0x10).OutputBuffer);
			Assert.False(new StatusByte(0x10).EventStatus);
			// 0x60 is 64 + 32, so bit 5 is set and EventStatus is true.
			Assert.True(new StatusByte(0x60).EventStatus);
			// 0x6F is 64 + 32 + 15, which leaves bit 4 (value 16) clear, so OutputBuffer is false.
			Assert.False(new StatusByte(0x6F).OutputBuffer);
			Sre sre = new Sre();
			sre.Enabling.EventStatus = true;
			// Enabling only EventStatus writes 32, the same bit that StatusByte reads for that
			// flag.
			Assert.Equal("*SRE 32", sre.ToCommandString());
			Ese ese = new Ese();
			ese.Enabling.QueryError = ese.Enabling.DeviceError = ese.Enabling.ExecutionError = ese.Enabling.CommandError = true;
			// The four error flags add up to 60 = 4 + 8 + 16 + 32, which are bits 2 to 5 of the
			// event status enable register.
			Assert.Equal("*ESE 60", ese.ToCommandString());

			// Swapped byte order is what the decoder below expects.
			Assert.Equal(":FORM:BORD SWAP", new FormBordSwap().ToCommandString());
			// These eight bytes, in the order given, must decode to 1.5.
			Assert.Equal(1.5, new DataFmtIEEE754(new byte[] { 0, 0, 0, 0, 0, 0, 0xF8, 0x3F }).ToDouble());
			// The bytes that BitConverter gives for a value must read back as that same value.
			Assert.Equal(-2.25, new DataFmtIEEE754(BitConverter.GetBytes(-2.25)).ToDouble());
			// Fewer than eight bytes throws ArgumentException.
			Assert.Throws<ArgumentException>(() => new DataFmtIEEE754(new byte[7]));
		}
	}
}
