/*
 * Reads files whose bytes were stored shifted up by 50 modulo 256 and returns the original bytes.
 * DecodedFileStream opens the file itself, and DecodedStream wraps any stream it is given. Both
 * subtract the shift in Read and ReadByte. DecodedStream forwards every other member to the
 * wrapped stream, so length, position and seeking count raw bytes, which map one to one onto
 * decoded bytes.
 */
using System;
using System.IO;

namespace Zallavio.RapidSpell
{
     //Encoded in file:
     //ToEncode=(Decoded+50)%256
     //
     //So to decode:
     //Decoded=(ToEncode-50)%256
    
    class DecodedFileStream:FileStream{
        /// <summary>
        /// The shift added to each byte when the file was encoded; it must match the encoder's
        /// value and the copy in DecodedStream.
        /// </summary>
        int MAGIC_NUMBER = 50;
        public DecodedFileStream(string path, FileMode mode, FileAccess access)
            : base(path, mode, access)
        {
        }

        public override int Read(byte[] array, int offset, int count)
        {
            // Only the bytes base.Read actually filled, from offset up to offset plus the returned
            // count, are decoded; a return of 0 at end of file leaves the array untouched.
            int returnValue = base.Read(array, offset, count);
            for (int i = offset; i < offset + returnValue; i++)
            {
                // The difference can be negative: a stored 30 gives -20, and -20 % 256 stays -20
                // in C#, so the unchecked byte conversion keeps the low eight bits and yields 236,
                // the same value ReadByte gives.
                array[i] = (byte) ((array[i] - MAGIC_NUMBER) % 256);
            }
            return returnValue;
        }

        public override int ReadByte()
        {
            int value=base.ReadByte();
            if (value != -1)
            {
                // Adding 256 keeps the operand non-negative so the result stays in 0..255: a
                // stored 30 gives (30 - 50 + 256) % 256 = 236, and a stored 50 gives 0.
                return (value - MAGIC_NUMBER + 256) % 256;
            }
            else
            {
                // End of stream is passed on as -1 undecoded; decoding it would give 205, a valid
                // byte.
                return -1;
            }
        }  

    }

    class DecodedStream : Stream
    {
        private Stream s;

        int MAGIC_NUMBER = 50;

        public DecodedStream(Stream stream)
            : base()
        {
            this.s = stream;
        }

        public override int Read(byte[] array, int offset, int count)
        {
            // Reads straight into the caller's array, then decodes in place exactly as
            // DecodedFileStream.Read does.
            int returnValue = s.Read(array, offset, count);
            for (int i = offset; i < offset + returnValue; i++)
            {
                array[i] = (byte)((array[i] - MAGIC_NUMBER) % 256);
            }
            return returnValue;
        }

        public override int ReadByte()
        {
            int value = s.ReadByte();
            if (value != -1)
            {
                return (value - MAGIC_NUMBER + 256) % 256;
            }
            else
            {
                return -1;
            }
        }

        public override bool CanRead
        {
            get { return s.CanRead; }
        }

        public override bool CanSeek
        {
            get { return s.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return s.CanWrite; }
        }

        public override long Length
        {
            get { return s.Length; }
        }

        public override long Position
        {
            get
            {
                return s.Position;
            }
            set
            {
                s.Position = value;
            }
        }

        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return s.BeginRead(buffer, offset, count, callback, state);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return s.BeginWrite(buffer, offset, count, callback, state);
        }

        public override void Close()
        {
            s.Close();
        }

        public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            return s.CreateObjRef(requestedType);
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            return s.EndRead(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            s.EndWrite(asyncResult);
        }

        public override bool Equals(object obj)
        {
            return s.Equals(obj);
        }

        public override void Flush()
        {
            s.Flush();
        }

        public override int GetHashCode()
        {
            return s.GetHashCode();
        }

        public object GetLifetimeService()
        {
            return s.GetLifetimeService();
        }

        /// <summary>
        /// This hides Object.GetType rather than overriding it, so the wrapped stream's type is
        /// reported only through a DecodedStream-typed reference.
        /// </summary>
        public Type GetType()
        {
            return s.GetType();
        }

        public override object InitializeLifetimeService()
        {
            return s.InitializeLifetimeService();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return s.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            s.SetLength(value);
        }

        public override string ToString()
        {
            return s.ToString();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Writes hand the caller's bytes to the wrapped stream without adding the shift.
            s.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            s.WriteByte(value);
        }
    }
}
