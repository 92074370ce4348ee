/// <summary>
/// Turns a password into an int checksum, with null or empty giving 0. Otherwise
/// CreateByteHashArray takes the ASCII byte at each position k and rotates it left k+1 times within
/// 15 bits, since subtracting 32767 moves the overflow bit to bit 0. The results are XORed
/// together, then with the length, then with 0xCE4B. For "A", 65 rotates once to 130, and XOR with
/// length 1 gives 131 before the final XOR.
/// </summary>
internal class PasswordHashing
{

    internal PasswordHashing()
    {
    }

    internal static int ComputeChecksum(string password)
    {
        if (password == null || password == string.Empty)
            return 0;
        int number;
        int intHashedPassword;
        byte[] chars;
        chars = System.Text.Encoding.ASCII.GetBytes(password);
        int[] c = CreateByteHashArray(chars);
        intHashedPassword = c[0];
        for (number = 1; number < c.Length; number++)
        {
            intHashedPassword = intHashedPassword ^ c[number];
        }
        intHashedPassword = intHashedPassword ^ c.Length;
        intHashedPassword = intHashedPassword ^ 0xCE4B;
        return intHashedPassword;
    }

     static int[] CreateByteHashArray(byte[] chars)
    {
        int[] retChars;
        retChars = new int[chars.Length];
        int temp;
        int loop = 0;
        int number;
        while (loop < chars.Length)
        {
            temp = chars[loop];
            for (number = 1; number < loop + 2; number++)
            {
                temp = temp << 1;
                if (temp > 32767)
                {
                    temp = temp - 32767;
                }
            }
            retChars[loop] = temp;
            loop = loop + 1;
        }
        return retChars;
    }
}
