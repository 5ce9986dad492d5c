/*
 * Adds reactive reading and writing to a PipeStream. GetBlocks performs one asynchronous read per
 * subscription and repeats it, producing fixed-size blocks tagged with the pipe's message-complete
 * flag. GetData joins these blocks into whole messages as ByteStrings. A write sends one byte
 * array in a single asynchronous write and then flushes. IO, disposal and disconnection errors are
 * wrapped as PipeException with a descriptive text, and any other error passes through unchanged.
 */
using Google.Protobuf;
using NLog;
using System;
using System.IO;
using System.IO.Pipes;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;

namespace Meltalia.Tray.Comm.Pipe
{
    /// <summary>
    /// Extends a Named Pipe stream's behavior with reactive extensions.
    /// </summary>
    internal static class PipeStreamExtensions
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds one read result: Buffer has ByteCount valid bytes, and IsMessageComplete is the
        /// pipe's flag taken right after that read.
        /// </summary>
        private class Block
        {
            public byte[] Buffer { get; set; }

            public int ByteCount { get; set; }

            public bool IsMessageComplete { get; set; }
        }

        private const int FourKb = 4 * 1024;

        /// <summary>
        /// Repeat subscribes again after each single read completes, so reads run back to back
        /// until an error occurs or the subscription is disposed. Each read gets a new buffer, so
        /// blocks never share storage.
        /// </summary>
        private static IObservable<Block> GetBlocks(this PipeStream pipe, int blockSize)
        {
            return Observable.Repeat(Observable.Create<Block>(observer =>
            {
                var buffer = new byte[blockSize];
                var read = Observable.FromAsyncPattern<int>(
                    (cb, obj) => pipe.BeginRead(buffer, 0, blockSize, cb, obj),
                    pipe.EndRead);
                return read()
                    .Do(count => log.Debug($"Read {count} bytes, message {(pipe.IsMessageComplete ? "complete" : "incomplete")}"))
                    .Select(count => new Block
                    {
                        Buffer = buffer,
                        ByteCount = count,
                        IsMessageComplete = pipe.IsMessageComplete
                    })
                    .Subscribe(observer.OnNext, e =>
                    {
                        // Rethrowing lets the catch clauses sort the error by type.
                        // ObjectDisposedException derives from InvalidOperationException, so its
                        // clause must stay above that one.
                        try
                        {
                            throw e;
                        }
                        catch (IOException)
                        {
                            observer.OnError(new PipeException("Failed to read from pipe", e));
                        }
                        catch (ObjectDisposedException)
                        {
                            observer.OnError(new PipeException("Tried to read from closed pipe", e));
                        }
                        catch (InvalidOperationException)
                        {
                            observer.OnError(new PipeException("Tried to read from disconnected pipe", e));
                        }
                        catch (Exception)
                        {
                            observer.OnError(e);
                        }
                    }, observer.OnCompleted);
            }));
        }

        public static IObservable<ByteString> GetData(this PipeStream pipe)
        {
            return Observable.Create<ByteString>(observer =>
            {
                // Collects the bytes of the message still being assembled and is replaced after
                // each emitted message.
                var ms = new MemoryStream();
                return pipe
                    .GetBlocks(FourKb)
                    .Subscribe(block =>
                    {
                        ms.Write(block.Buffer, 0, block.ByteCount);
                        log.Debug("Received {block.ByteCount} bytes, message is complete: {block.IsMessageComplete}", block.ByteCount, block.IsMessageComplete);
                        // Example: a 10,000-byte message read in 4 KB blocks arrives as 4096 and
                        // 4096 bytes marked incomplete, then 1808 bytes marked complete, and is
                        // emitted once as 10,000 bytes.
                        if (block.IsMessageComplete)
                        {
                            // Position equals the bytes written so far. If the complete flag
                            // arrives with nothing buffered, as after zero-byte reads, it is
                            // reported as a closed pipe and ends the stream.
                            if (ms.Position != 0)
                            {
                                observer.OnNext(ByteString.CopyFrom(ms.ToArray()));
                                ms.Dispose();
                                ms = new MemoryStream();
                            }
                            else
                            {
                                observer.OnError(new PipeException("Pipe was closed"));
                            }
                        }
                    }, observer.OnError);
            });
        }

        public static IObservable<ByteString> GetMessages(this PipeStream pipe)
        {
            return pipe.GetData();
        }

        private static IObservable<Unit> WriteData(this PipeStream pipe, byte[] data)
        {
            // Nothing is written until something subscribes, and each subscription starts a new
            // write of the same data.
            return Observable.Create<Unit>(observer =>
            {
                var write = Observable.FromAsyncPattern(
                    (cb, obj) => pipe.BeginWrite(data, 0, data.Length, cb, obj),
                    pipe.EndWrite);
                // The flush runs after EndWrite succeeds and before Unit is emitted, so a
                // subscriber sees Unit only after the data has been flushed.
                return write()
                    .Do(_ => pipe.Flush())
                    .Subscribe(_ => observer.OnNext(Unit.Default), e =>
                    {
                        try
                        {
                            throw e;
                        }
                        catch (IOException)
                        {
                            observer.OnError(new PipeException("Failed to write into pipe", e));
                        }
                        catch (ObjectDisposedException)
                        {
                            observer.OnError(new PipeException("Tried to write into closed pipe", e));
                        }
                        catch (InvalidOperationException)
                        {
                            observer.OnError(new PipeException("Tried to writed into disconnected pipe", e));
                        }
                        catch (Exception)
                        {
                            observer.OnError(e);
                        }
                    });
            });
        }

        public static IObservable<Unit> WriteData(this PipeStream pipe, string data)
        {
            // Text is encoded as UTF-8 with no length prefix or terminator. The reader depends on
            // pipe message boundaries instead.
            return pipe.WriteData(Encoding.UTF8.GetBytes(data));
        }

        public static IObservable<Unit> WriteData(this PipeStream pipe, ByteString data)
        {
            // Sends the protobuf bytes unchanged, one write per message.
            return pipe.WriteData(data.ToByteArray());
        }
    }
}
