/*
 * Lets a script report named, typed outputs to a host process over a local named pipe. Each public
 * WriteOutput* method picks a target type, and some first check for a non-negative value or round
 * it. WriteOutputAsType then converts the value through ToActionResponseValue, wraps it with its
 * name in a RemoteActionOutput, serializes it with protobuf and writes the bytes to the pipe. All
 * calls share one static pipe client, which the static constructor connects. As a result, the
 * first use of the class blocks until the server end is available. Strings and string lists are
 * cut to 1024 characters, and a warning is written to standard error.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Text;
using EndpointProto;
using Google.Protobuf;

public class Valbelia
{
    /// <summary>
    /// Connected once in the static constructor and reused by every write.
    /// </summary>
    private static NamedPipeClientStream s_pipeClient;
    /// <summary>
    /// Counted in string characters (UTF-16 code units), not bytes.
    /// </summary>
    private static readonly int MaximumOutputLength;
    
    public static void WriteOutputString(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, outputValue, typeof(string));
    }

    public static void WriteOutputBool(string outputName, object outputValue)
    {
        // Sent as 1 or 0 in the I32 field.
        WriteOutputAsType(outputName, outputValue, typeof(bool));
    }

    public static void WriteOutputUInt32(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, outputValue, typeof(uint));
    }

    public static void WriteOutputFloat(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, outputValue, typeof(float));
    }

    public static void WriteOutputSize(string outputName, object outputValue)
    {
        // Rounds to the nearest whole number with halves going away from zero (2.5 becomes 3, 1.4
        // becomes 1), then sends it as a float. A negative value throws before rounding.
        WriteOutputAsType(outputName, (float)Math.Round(EnsurePositiveFloat(outputName, outputValue), MidpointRounding.AwayFromZero), typeof(float));
    }

    public static void WriteOutputRatio(string outputName, object outputValue)
    {
        // Same check as Size but without rounding, so 0.75 is sent unchanged.
        WriteOutputAsType(outputName, EnsurePositiveFloat(outputName, outputValue), typeof(float));
    }

    public static void WriteOutputBitRate(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, EnsurePositiveFloat(outputName, outputValue), typeof(float));
    }

    public static void WriteOutputDateTime(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, outputValue, typeof(DateTime));
    }

    public static void WriteOutputDuration(string outputName, object outputValue)
    {
        // Sent as whole milliseconds in the I32 field.
        WriteOutputAsType(outputName, outputValue, typeof(TimeSpan));
    }

    public static void WriteOutputStringList(string outputName, object outputValue)
    {
        WriteOutputAsType(outputName, outputValue, typeof(string[]));
    }
    
    static Valbelia()
    {
        // If the connection fails here, the class throws TypeInitializationException on first use
        // and stays unusable for the rest of the process.
        MaximumOutputLength = 1024;
        // "." names the local machine.
        s_pipeClient = new NamedPipeClientStream(".", "meltalia_remote_action_script_output", PipeDirection.InOut, PipeOptions.None);
        // Connect with no timeout waits indefinitely for the server.
        s_pipeClient.Connect();
    }

    private static void WriteOutputAsType(string outputName, object outputValue, Type desiredType)
    {
        // Conversion, serialization and pipe errors are all rethrown with the output name, value
        // and target type, and the original error is kept as InnerException.
        try
        {
            var outputResponse = new RemoteActionOutput()
            {
                Name = outputName,
                Value = ToActionResponseValue(outputName, desiredType, outputValue)
            };

            // The buffer is sized exactly from CalculateSize, so the array-backed stream fills it
            // completely.
            var data = new byte[outputResponse.CalculateSize()];
            outputResponse.WriteTo(new CodedOutputStream(data));
            // Each output goes out as a single Write of the raw message bytes.
            SendPipeMessage(data);
        }
        catch (Exception e)
        {
            throw new Exception(
                $"Unable to write output '{outputName}' with given value '{outputValue}' interpreted as {desiredType}: {e.Message}", e);
        }
    }

    private static ActionResponse.Types.Value ToActionResponseValue(string outputName, Type desiredType,
        object outputValue)
    {
        var actionResponseValue = new ActionResponse.Types.Value();

        // Only the lambda for desiredType runs. Each lambda sets one member of Value's oneof: Str,
        // I32, F32, Datetime or Strings.
        var conversionByType = new Dictionary<Type, Action>
        {
            {
                typeof(string), () =>
                {
                    var outputString = outputValue.ToString();
                    // A 1500-character string produces a warning and keeps only its first 1024
                    // characters.
                    if (outputString.Length > MaximumOutputLength)
                    {
                        WriteError($"Warning: output {outputName} exceeded maximum limit size of {MaximumOutputLength} and will be truncated");
                        outputString = outputString.Substring(0, MaximumOutputLength);
                    }

                    actionResponseValue.Str = outputString;
                }
            },
            {
                typeof(bool), () =>
                {
                    actionResponseValue.I32 = Convert.ToBoolean(outputValue) ? 1u : 0;
                }
            },
            {
                typeof(uint), () =>
                {
                    actionResponseValue.I32 = Convert.ToUInt32(outputValue);
                }
            },
            {
                typeof(float), () =>
                {
                    actionResponseValue.F32 = Convert.ToSingle(outputValue);
                }
            },
            {
                typeof(DateTime), () =>
                {
                    var dateTime = (DateTime)Convert.ChangeType(outputValue, typeof(DateTime));
                    // ToUniversalTime treats an Unspecified kind as local time. ToUInt32 throws
                    // OverflowException for dates before 1970 or beyond the range of uint.
                    actionResponseValue.Datetime = Convert.ToUInt32(ToUnixTime(dateTime.ToUniversalTime()));
                }
            },
            {
                typeof(TimeSpan), () =>
                {
                    // TimeSpan isn't IConvertible, so ChangeType succeeds only when the value
                    // already is a TimeSpan.
                    var timeSpan = (TimeSpan)Convert.ChangeType(outputValue, typeof(TimeSpan));
                    // ToUInt32 rounds to the nearest value, ties to even. It throws for negative
                    // spans or spans over about 49.7 days.
                    actionResponseValue.I32 = Convert.ToUInt32(timeSpan.TotalMilliseconds);
                }
            },
            {
                typeof(string[]), () =>
                {
                    actionResponseValue.Strings = new ActionResponse.Types.ListOfStrings();
                    var maxSize = 0;
                    // A non-array value throws InvalidCastException, and a null element throws at
                    // str.Length.
                    foreach (var str in (string[])Convert.ChangeType(outputValue, typeof(string[])))
                    {
                        // The running total counts characters across elements. With items of 600
                        // and 500 characters, the first is kept whole, the second is cut to 424
                        // characters, and any further items are dropped.
                        if (maxSize + str.Length <= MaximumOutputLength)
                        {
                            maxSize += str.Length;
                            actionResponseValue.Strings.Values.Add(str);
                        }
                        else
                        {
                            actionResponseValue.Strings.Values.Add(str.Substring(0, MaximumOutputLength - maxSize));
                            WriteError($"Warning: output {outputName} exceeded maximum limit size of {MaximumOutputLength} and will be truncated");
                            break;
                        }
                    }
                }
            }
        };

        // Every public method passes a type that is in the table, so this branch is reached only
        // by a direct internal call.
        if (!conversionByType.ContainsKey(desiredType))
        {
            throw new Exception($"Unable to serialize type {outputValue.GetType()}");
        }

        conversionByType[desiredType].Invoke();
        return actionResponseValue;
    }

    private static float EnsurePositiveFloat(string outputName, object outputValue)
    {
        try 
        {
            float outputFloat = Convert.ToSingle(outputValue);
            // Zero is accepted. For NaN, Math.Sign throws ArithmeticException, which is wrapped
            // below.
            if (Math.Sign(outputFloat) == -1)
            {
                throw new Exception("Negative values are not supported.");
            }
            else 
            {
                return outputFloat;
            }
        }
        catch (Exception e)
        {
            // Callers invoke this before WriteOutputAsType, so its exception is wrapped only once.
            throw new Exception(
                $"Unable to write output '{outputName}' with given value '{outputValue}' interpreted as {typeof(float)}: {e.Message}", e);
        }
    }
    private static void WriteError(string error)
    {
        // Sets the encoding on every call, before writing to standard error.
        Console.OutputEncoding = Encoding.UTF8;

        Console.Error.WriteLine(error);
        // Flushing makes the warning appear before any later output.
        Console.Error.Flush();
    }

    private static void SendPipeMessage(byte[] message)
    {
        s_pipeClient.Write(message, 0, message.Length);
        // Flush pushes the message through before the method returns.
        s_pipeClient.Flush();
    }

    private static long ToUnixTime(DateTime date)
    {
        // Subtraction ignores DateTimeKind, so the input must already be UTC, as the DateTime
        // conversion supplies it.
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Rounds to whole seconds with ties to even: 0.5 s becomes 0 and 1.5 s becomes 2.
        return Convert.ToInt64((date - epoch).TotalSeconds);
    }
}
