/*
 * Saves objects with BinaryFormatter as files named "/<name>.dat" under deviceFilePath, and reads
 * files packed in streaming assets into in-memory readers. SaveData and LoadData add that name
 * wrapping and pass it to the private serialize helpers. DeleteFile builds the same path, so it
 * removes what SaveData wrote. Readers from LoadStreamingAssets_StreamReader can be positioned
 * with SeekReadLine and then read with ReadLine.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

public class DeviceManager
{
	public static string deviceFilePath = Application.persistentDataPath + "/SaveData";
	/// <summary>
	/// Android-style jar URL into the application archive's assets folder; callers' file names are
	/// appended directly, with no separator added.
	/// </summary>
	public static string streamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets";

	public static string osType = "AOS";

	public static void VerifyDirectory( string path )
	{
		DirectoryInfo directory = new DirectoryInfo( path );
		if( true != directory.Exists )
			directory.Create();
	}

	public static bool VerifyDataFile( string path, string file )
	{
		return File.Exists( (path + file) );
	}

	/////////////////////////////////////////////////////////////////////////////////////////////////////////

	private static void BinarySerialize<T>( T t, string path, string file )
	{
		// Creates the save folder if it is absent, so a first save works on a fresh install or
		// after DeleteAll_DataFile.
		VerifyDirectory( deviceFilePath );

		BinaryFormatter binaryFormatter = new BinaryFormatter();
		// FileMode.Create replaces any existing file of the same name, so each save overwrites the
		// previous one.
		FileStream fileStream = new FileStream( (path + file), FileMode.Create );
		binaryFormatter.Serialize( fileStream, t );
		fileStream.Close();
	}

	private static T BinaryDeserialize<T>( string path, string file )
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using( FileStream fileStream = new FileStream( (path + file), FileMode.Open ) )
		{
			return (T)binaryFormatter.Deserialize( fileStream );
		}
	}

	public static void SaveData<T>( T t, string file )
	{
		// A name such as "player" becomes "/player.dat", which is appended straight to
		// deviceFilePath.
		file = string.Format( "/{0}.dat", file );
		BinarySerialize<T>( t, deviceFilePath, file );
	}

	/// <summary>
	/// A missing file yields default(T), null for reference types, both in t and in the return
	/// value. An existing file is deserialized and cast to T, and the cast throws if the stored
	/// type differs.
	/// </summary>
	public static T LoadData<T>( ref T t, string file )
	{
		file = string.Format( "/{0}.dat", file );

		if( false == DeviceManager.VerifyDataFile( deviceFilePath, file ) )
		{
			t = default( T );
		}
		else
		{
			t = BinaryDeserialize<T>( deviceFilePath, file );
		}

		return t;
	}

	public static BinaryReader LoadStreamingAssets_BinaryReader( string fileName )
	{
		// Spins until the request finishes, then copies the whole response into a MemoryStream so
		// the WWW can be disposed. The caller owns the returned reader.
		WWW www = new WWW( streamingAssetsPath + fileName );
		while( false == www.isDone ) {}

		MemoryStream ms = new MemoryStream( www.bytes );
		www.Dispose();

		BinaryReader br = new BinaryReader( ms, System.Text.Encoding.UTF8 );

		return br;
	}

	public static StreamReader LoadStreamingAssets_StreamReader( string fileName )
	{
		WWW www = new WWW( streamingAssetsPath + fileName );
		while( false == www.isDone ) {}

		MemoryStream ms = new MemoryStream( www.bytes );

		www.Dispose();

		StreamReader sr = new StreamReader( ms );

		return sr;
	}

	public static string GetLocale()
	{
		return "ko";
	}

	/// <summary>
	/// _line is 1-based: passing 3 skips two lines, so the next ReadLine returns the third. A value
	/// of 1 or less skips nothing.
	/// </summary>
	public static void SeekReadLine( StreamReader streamReader, int _line )
	{
		_line -= 1;

		for( int i = 0; i < _line; ++i )
		{
			streamReader.ReadLine();
		}
	}

	public static string ReadLine( StreamReader streamReader )
	{
		// Turns the two-character sequence backslash-n into a real newline; the null returned at
		// end of stream passes through unchanged.
		string line = streamReader.ReadLine();

		if( null != line )
			line = line.Replace( "\\n", "\n" );

		return line;
	}

	/////////////////////////////////////////////////////////////////////////////////////////////////////////

	public static void DeleteAll_DataFile()
	{
		// Recursive delete of the whole save folder; Directory.Delete throws if the folder does
		// not exist.
		Directory.Delete( deviceFilePath, true );
	}

	public static void DeleteFile( string file )
	{
		string path = string.Format( "{0}/{1}.dat", deviceFilePath, file );
		if( true == File.Exists( path ) )
			File.Delete( path );
	}
}
