// Stand-in for the Java class java.io.File: only the free space of the partition holding a path.
using System;
using System.IO;

namespace UnityEngine
{
	internal sealed class JavaIoFile : JavaStandIn
	{
		internal const string Name = "java.io.File";
		readonly string path;

		internal JavaIoFile(string path) { this.path = path; }

		internal override object Call(string method, object[] args)
		{
			if (method != "getFreeSpace")
				throw Unknown(Name, method);
			// Like Java: the unallocated bytes of the partition, 0 when the path names nothing.
			try
			{
				string full = Path.GetFullPath(path);
				if (!Directory.Exists(full) && !File.Exists(full))
					return 0L;
				return new DriveInfo(OperatingSystem.IsWindows() ? Path.GetPathRoot(full) : full).TotalFreeSpace;
			}
			catch (Exception)
			{
				return 0L;
			}
		}
	}
}
