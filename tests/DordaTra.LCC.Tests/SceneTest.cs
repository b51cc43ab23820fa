/*
 * Provides a base class for scene tests and disables parallel test runs for the assembly, since
 * every test shares the engine host, the console and the controller singleton. The constructor
 * resets the engine host, captures console output into a buffer read through Log, and points
 * BaseDir at a fresh temporary folder. Dispose resets the engine host again, restores the console
 * and deletes that folder. Helpers read non-public fields by reflection, collect active child
 * components, click a button field and then advance a frame, and write text or PNG files into the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using DordaTra.LCC.App;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordaTra.LCC.Tests
{
    /// <summary>
    /// Each test gets an empty scene and its own scene folder as BaseDir.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder.
        /// </summary>
        protected readonly string _baseDir = Directory.CreateTempSubdirectory("lcc-test").FullName;
        private readonly StringWriter _log = new StringWriter();
        /// <summary>
        /// Kept so Dispose can restore the console that was active before the test.
        /// </summary>
        private readonly TextWriter _console = Console.Out;

        protected SceneTest()
        {
            EngineHost.Reset();
            Console.SetOut(_log);
            LCCCtrlMgr.Instance.BaseDir = _baseDir;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Console.SetOut(_console);
            Directory.Delete(_baseDir, true);
        }

        protected string Log => _log.ToString();

        protected Transform Camera => AppMgr.Instance.MainCamera.transform;

        protected void WriteFile(string name, string text) => File.WriteAllText(Path.Combine(_baseDir, name), text);

        /// <summary>
        /// A serialized or private field of the view, as the layout filled it.
        /// </summary>
        protected static T Field<T>(object owner, string name)
        {
            // Walks up the base types because DeclaredOnly limits each lookup to fields declared
            // by that one type.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(owner);
            }

            // Reached only when no type in the chain declares the field.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// The active children of parent that carry T: the copies, not their inactive template.
        /// </summary>
        protected static List<T> Children<T>(Transform parent)
        {
            var children = new List<T>();
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject child = parent.GetChild(i).gameObject;
                // activeSelf checks only the child's own flag, not whether its parents are active.
                if (child.activeSelf && child.GetComponent<T>() is T component)
                    children.Add(component);
            }

            return children;
        }

        protected static void Click(object owner, string buttonField)
        {
            Field<Button>(owner, buttonField).onClick.Invoke();
            // Runs one engine frame so the listeners' effects show before the test checks them.
            EngineHost.Frame();
        }

        /// <summary>
        /// A grey PNG of the given size.
        /// </summary>
        protected void WritePng(string name, int width, int height)
        {
            var pixels = new MemoryStream();
            // leaveOpen keeps pixels readable, and disposing the zlib stream flushes the
            // compressed bytes before ToArray reads them.
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                // Each row is one zero filter byte plus one zero byte per pixel, so width 4 and
                // height 2 give 10 uncompressed bytes.
                var row = new byte[width + 1];
                for (int y = 0; y < height; y++)
                    zlib.Write(row);
            }

            using var png = new BinaryWriter(File.Create(Path.Combine(_baseDir, name)));
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            // PNG integers are big-endian, so the width is byte-swapped before BitConverter writes
            // it.
            BitConverter.TryWriteBytes(header.AsSpan(0), System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(width));
            BitConverter.TryWriteBytes(header.AsSpan(4), System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(height));
            // Byte 8 of IHDR is the bit depth. The bytes after it stay zero, which PNG reads as
            // greyscale, deflate, no interlace.
            header[8] = 8;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
        }

        private static void WriteChunk(BinaryWriter png, string type, byte[] data)
        {
            // The chunk length counts only the data, not the type or the trailing check field.
            png.Write(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(data.Length));
            png.Write(System.Text.Encoding.ASCII.GetBytes(type));
            png.Write(data);
            // The decoder does not check the chunk's CRC.
            png.Write(0);
        }
    }
}
