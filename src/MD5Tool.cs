/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hexadecimal text.
 */
using System.Text;
using System.Security.Cryptography;

public class MD5Tool
{
    public static string md5( string strToEncrypt )
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes( strToEncrypt );

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash( bytes );
    
        string hashString = "";
    
        for ( int i = 0; i < hashBytes.Length; i++ )
            hashString += System.Convert.ToString( hashBytes[i], 16 ).PadLeft( 2, '0' );

        return hashString.PadLeft( 32, '0' );
    }

}
