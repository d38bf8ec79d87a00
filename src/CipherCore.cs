using System;

public sealed class CipherCore
{
    public void dn(byte[] key, int offset, int length) { throw new NotImplementedException(); }
    public void dt(byte[] input, int inOff, byte[] output, int outOff, int length) { throw new NotImplementedException(); }
    public void du(byte[] input, int inOff, byte[] output, int outOff, int length) { throw new NotImplementedException(); }
}
