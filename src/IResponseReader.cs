/*
 * Declares the read side of instrument I/O. Each read returns a response as an int, a string, a
 * Csv or Ssv string array, or DataFmtIEEE754 values, with an optional timeout. The Query methods
 * take an ICommand plus a read timeout. IControlUnitIO extends this interface together with
 * ICommandWriter.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Provides the function to read responses from the instrument.
    /// </summary>
    public interface IResponseReader
    {
        int ReadAsInt();
        int ReadAsInt(int timeout);
        string ReadAsString();
        string ReadAsString(int timeout);
        string[] ReadCsvAsStringArray();
        string[] ReadCsvAsStringArray(int timeout);
        string[] ReadSsvAsStringArray();
        string[] ReadSsvAsStringArray(int timeout);
        DataFmtIEEE754[] ReadAsDataFmtIEEE754(int timeout);
        int QueryAsInt(ICommand command, int readtimeout);
        string QueryAsString(ICommand command, int readtimeout);
        string[] QueryCsvAsStringArray(ICommand command, int readtimeout);
    }
}
