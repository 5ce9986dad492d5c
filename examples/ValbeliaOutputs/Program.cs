/*
 * Runs a pipe server on a background task, makes ten output calls of different kinds and waits for
 * the listener to read ten messages. If they have not all arrived within ten seconds, it reports
 * how many did and exits with code 1.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using EndpointProto;
using Google.Protobuf;

namespace ValbeliaOutputs
{
    /// <summary>
    /// Plays the agent: listens on the pipe Valbelia writes to, then calls Valbelia as a
    /// remote-action script would and prints each RemoteActionOutput it reads.
    /// </summary>
    internal static class Program
    {
        private const int OutputCount = 10;

        private static void Main()
        {
            // The server allows one instance in byte mode, so messages arrive as a raw protobuf
            // stream that ReadOutput has to split itself.
            using (var server = new NamedPipeServerStream("meltalia_remote_action_script_output", PipeDirection.InOut, 1, PipeTransmissionMode.Byte))
            {
                // OutputCount must equal the number of Write calls below; otherwise the listener
                // waits for outputs that never come, or stops early.
                var received = new CountdownEvent(OutputCount);
                var listener = Task.Run(() =>
                {
                    server.WaitForConnection();
                    var input = new CodedInputStream(server);
                    // Each pass reads exactly one message and signals once, so the loop ends after
                    // OutputCount messages.
                    while (!received.IsSet)
                    {
                        Console.WriteLine(ReadOutput(input));
                        received.Signal();
                    }
                });

                Valbelia.WriteOutputString("computer_name", Environment.MachineName);
                Valbelia.WriteOutputBool("is_compliant", true);
                Valbelia.WriteOutputUInt32("restart_count", 3u);
                Valbelia.WriteOutputFloat("cpu_load", 0.42);
                Valbelia.WriteOutputSize("free_disk_bytes", 1234567.5);
                Valbelia.WriteOutputRatio("battery_health", 0.87);
                Valbelia.WriteOutputBitRate("link_speed", 1e9);
                Valbelia.WriteOutputDateTime("last_boot", new DateTime(2024, 5, 1, 8, 30, 0, DateTimeKind.Utc));
                Valbelia.WriteOutputDuration("uptime", TimeSpan.FromMinutes(90));
                Valbelia.WriteOutputStringList("services", new[] { "spooler", "wuauserv" });

                // A read that never finishes keeps the listener blocked; after ten seconds, the
                // count of signals shows how many outputs were read.
                if (!listener.Wait(TimeSpan.FromSeconds(10)))
                {
                    Console.Error.WriteLine($"Received {OutputCount - received.CurrentCount} of {OutputCount} outputs");
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// The messages carry no length prefix, so one message ends once its value has been read.
        /// </summary>
        internal static RemoteActionOutput ReadOutput(CodedInputStream input)
        {
            var output = new RemoteActionOutput();
            // Fields are read until the value arrives: field 1 sets the name, and any other field
            // is read as the nested Value message, which ends the output. A name therefore has to
            // come before its value.
            while (output.Value == null)
            {
                var tag = input.ReadTag();
                if (WireFormat.GetTagFieldNumber(tag) == 1)
                {
                    output.Name = input.ReadString();
                }
                else
                {
                    output.Value = new ActionResponse.Types.Value();
                    input.ReadMessage(output.Value);
                }
            }

            return output;
        }
    }
}
