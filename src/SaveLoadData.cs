/*
 * Describes one save slot: its name, data file, preview image bytes, mode and version. An instance
 * is built either in memory, whose GetMeta returns the positional array to write, or from a meta
 * file. That file is read with BinaryFormatter, restricted by MetaBinder to object arrays,
 * strings, byte arrays and Int32. Valid is true only when the file deserialises to an object array
 * whose version is listed in VALID_VERSIONS.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

public class SaveLoadData
{
	/// <summary>
	/// LAST_VERSION is the last entry, "2.1"; VERSION is what GetMeta writes.
	/// </summary>
	static string[] VALID_VERSIONS = { "2.0", "2.1" };
	public static string LAST_VERSION = VALID_VERSIONS [1];
    public static string VERSION = LAST_VERSION;

    sealed class MetaBinder : SerializationBinder
    {
        /// <summary>
        /// Any other type name, or any assembly not starting with "mscorlib", throws
        /// SerializationException, which the loading constructor catches.
        /// </summary>
        static readonly string[] AllowedTypes = { "System.Object[]", "System.String", "System.Byte[]", "System.Int32" };

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (assemblyName != null && assemblyName.StartsWith("mscorlib") && AllowedTypes.Contains(typeName))
            {
                return Type.GetType(typeName);
            }

            throw new SerializationException("Type " + typeName + " is not allowed in save meta data");
        }
    }

    public SaveLoadData(string _name, string _file, byte[] _preview, int _mode)
    {
        name = _name;
        file = _file;
        preview = _preview;
        mode = _mode;
    }

    public SaveLoadData(string _path)
    {
        if (File.Exists(_path))
        {
            this.path = _path;

            var bf = new BinaryFormatter();
            bf.Binder = new MetaBinder();
            object d = null;

            // A corrupt meta file, or one with a type the binder refuses, makes only this save invalid.
            using (var file = File.Open(_path, FileMode.Open))
            {
                try
                {
                    d = bf.Deserialize(file);
                }
                catch (SerializationException e)
                {
                    Debug.LogError(e.Message);
                }
            }

            // Positions follow GetMeta: version, name, file, preview, then mode as a string.
            this.Valid = d is object[];

            if (this.Valid)
            {
                object[] data = d as object[];

                this.version = data[0] as string;
                this.name = data[1] as string;
                this.file = data[2] as string;
                this.preview = data[3] as byte[];

                int m;

                // Mode is stored as text, so "3" parses to 3; a four-entry array or non-numeric
                // text gives 0.
                if (data.Length >= 5 && int.TryParse(data[4].ToString(), out m))
                {
                    mode = m;
                }
                else
                {
                    mode = 0;
                }

				// Valid is recomputed after the fields are read, so an unlisted version such as
				// "1.0" still fills the fields but marks the save invalid.
				this.Valid = VALID_VERSIONS.Contains(this.version);
                // Only the stored file name is kept and joined to the meta file's folder:
                // "/saves/a.meta" with "/old/x.dat" gives "/saves/x.dat".
                this.file = Path.GetDirectoryName(_path) + "/" + Path.GetFileName(this.file);
            }
        }
        else
        {
            Valid = false;
        }
    }

    public string name { get; private set; }
    public string file { get; private set; }
    public byte[] preview { get; private set; }
    public string path { get; private set; }
    public bool Valid { get; private set; }
    public string version { get; private set; }
    public int mode { get; private set; }

    /// <summary>
    /// Получить мета информацию о сохранении
    /// </summary>
    public object[] GetMeta()
    {
        object[] data =
        {
            VERSION,
            this.name,
            this.file,
            this.preview,
            this.mode.ToString()
        };

        return data;
    }
}
