/*
 * Writes typed script outputs through `Valbelia` into a named pipe and reads them back with the
 * example reader. The checks cover how each value is encoded and which limits are applied: strings
 * and string lists are capped at 1024 characters, booleans may be given as text, sizes are
 * rounded, durations go out in milliseconds, and a negative size throws.
 */
using System;
using System.IO.Pipes;
using System.Threading.Tasks;
using EndpointProto;
using Google.Protobuf;
using Xunit;

namespace ValroDor.Tests
{
    public class ValbeliaTests
    {
        // Valbelia sends raw RemoteActionOutput messages with no length prefix: the example's reader, which plays the agent, splits them.
        [Fact(Timeout = 20000)]
        public async Task TypedOutputsArriveDecodedOnThePipe()
        {
            // A single-instance byte-mode server on the name `Valbelia` writes to.
            using (var server = new NamedPipeServerStream("meltalia_remote_action_script_output", PipeDirection.InOut, 1, PipeTransmissionMode.Byte))
            {
                // The wait for a connection starts before the first write, so the writer has a
                // server to connect to.
                var connected = Task.Run(() => server.WaitForConnection());
                await Task.Run(() => Valbelia.WriteOutputString("text", new string('x', 1100)));
                await connected;
                var input = new CodedInputStream(server);
                // Each blocking read runs on the thread pool, so a missing message ends with the
                // test's timeout rather than hanging it.
                Task<RemoteActionOutput> Next() => Task.Run(() => ValbeliaOutputs.Program.ReadOutput(input));

                var text = await Next();
                Assert.Equal("text", text.Name);
                // The 1100-character value arrives cut to its first 1024 characters.
                Assert.Equal(new string('x', 1024), text.Value.Str);

                Valbelia.WriteOutputBool("flag", true);
                Assert.Equal(1u, (await Next()).Value.I32);
                Valbelia.WriteOutputBool("flag", "False");
                Assert.Equal(0u, (await Next()).Value.I32);

                Valbelia.WriteOutputSize("size", 2.5);
                // A size of 2.5 arrives as 3.
                Assert.Equal(3f, (await Next()).Value.F32);
                Assert.Throws<Exception>(() => Valbelia.WriteOutputSize("size", -1));

                Valbelia.WriteOutputDateTime("when", new DateTime(2020, 1, 1, 0, 0, 10, DateTimeKind.Utc));
                // The date goes out as whole seconds since the Unix epoch.
                Assert.Equal(1577836810u, (await Next()).Value.Datetime);
                Valbelia.WriteOutputDuration("took", TimeSpan.FromSeconds(1.5));
                Assert.Equal(1500u, (await Next()).Value.I32);
                Valbelia.WriteOutputStringList("list", new[] { new string('a', 1000), new string('b', 50), "c" });
                // The list keeps 1024 characters in total: all 1000 a's, then only 24 b's, and "c"
                // is dropped.
                Assert.Equal(new[] { new string('a', 1000), new string('b', 24) }, (await Next()).Value.Strings.Values);
            }
        }
    }
}
