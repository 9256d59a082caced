using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Espacio libre del sistema de ficheros que contiene una ruta, preguntado a libc (statvfs) como
/// hace df. DriveInfo no sirve en Mono/Android: responde con la raiz "/" para cualquier ruta.
/// </summary>
public class CheckDriveSpace {
	// struct statvfs: f_bsize, f_frsize, f_blocks, f_bfree, f_bavail, f_files, ... (11 campos de
	// la palabra del sistema y algo de relleno); sobra con 256 bytes.
	private const int statvfsBufferSize = 256;

	[DllImport("libc", SetLastError = true)]
	private static extern int statvfs (string path, IntPtr buffer);

	/// <summary>
	/// Bytes that an unprivileged process may still write (f_bavail * f_frsize, df's "Available").
	/// A path not created yet is measured on its nearest existing parent. Throws IOException when
	/// the file system can't be asked.
	/// </summary>
	public static decimal getAvailableSpaceInBytes (string path) {
		string existingPath = Path.GetFullPath(path);

		// Subir hasta una carpeta que exista
		while (!Directory.Exists(existingPath) && !File.Exists(existingPath)) {
			string parent = Path.GetDirectoryName(existingPath);

			if (parent == null || parent == existingPath) {
				break;
			}
			existingPath = parent;
		}

		IntPtr buffer = Marshal.AllocHGlobal(statvfsBufferSize);

		try {
			if (statvfs(existingPath, buffer) != 0) {
				throw new IOException("statvfs failed for " + existingPath + " (errno " + Marshal.GetLastWin32Error() + ")");
			}

			decimal fragmentSize;
			decimal availableBlocks;

			if (IntPtr.Size == 8) {
				// 64 bits: todos los campos son de 8 bytes
				fragmentSize = (ulong) Marshal.ReadInt64(buffer, 8);
				availableBlocks = (ulong) Marshal.ReadInt64(buffer, 32);
			} else {
				// 32 bits: unsigned long y fsblkcnt_t de 4 bytes
				fragmentSize = (uint) Marshal.ReadInt32(buffer, 4);
				availableBlocks = (uint) Marshal.ReadInt32(buffer, 16);
			}

			return availableBlocks * fragmentSize;
		} finally {
			Marshal.FreeHGlobal(buffer);
		}
	}
}
