using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Lordevan.Wpf
{
    /// <summary>
    /// The part of InstanceAwareApplication that needs no WPF: a named mutex tells the first
    /// instance of an application from later ones, and a named pipe carries the arguments of a
    /// later instance to the first.
    /// </summary>
    public sealed class SingleInstanceChannel : IDisposable
    {
        private readonly Mutex mutex;
        private readonly string pipeName;

        public bool IsFirstInstance { get; private set; }

        public SingleInstanceChannel(Guid applicationGuid)
        {
            bool createdNew;
            // Local\ allows one instance per user session; the first keeps the mutex until Dispose.
            mutex = new Mutex(true, @"Local\" + applicationGuid.ToString("B"), out createdNew);
            IsFirstInstance = createdNew;
            pipeName = applicationGuid.ToString() + "-" + Environment.UserName;
        }

        /// <summary>
        /// For the first instance: a background thread calls received with the arguments of each
        /// later instance, on that thread, until the process ends.
        /// </summary>
        public void Listen(Action<string[]> received)
        {
            Thread listener = new Thread(() =>
            {
                while (true)
                {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1))
                    {
                        server.WaitForConnection();
                        string[] args;
                        try
                        {
                            BinaryReader reader = new BinaryReader(server);
                            args = new string[reader.ReadInt32()];
                            for (int i = 0; i < args.Length; i++) args[i] = reader.ReadString();
                        }
                        catch (IOException)
                        {
                            // A sender that went away mid-message is ignored.
                            continue;
                        }
                        received(args);
                    }
                }
            });
            listener.IsBackground = true;
            listener.Start();
        }

        /// <summary>
        /// For a later instance: hands args to the first instance, waiting up to five seconds for
        /// it to listen. If it never does, the arguments are dropped.
        /// </summary>
        public void Send(string[] args)
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                try
                {
                    client.Connect(5000);
                }
                catch (TimeoutException)
                {
                    return;
                }
                BinaryWriter writer = new BinaryWriter(client);
                writer.Write(args.Length);
                foreach (string arg in args) writer.Write(arg);
                writer.Flush();
            }
        }

        /// <summary>
        /// Must run on the thread that created the channel, because that thread owns the mutex.
        /// </summary>
        public void Dispose()
        {
            if (IsFirstInstance) mutex.ReleaseMutex();
            mutex.Close();
        }
    }
}
