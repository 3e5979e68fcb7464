/*
 * Performs a find-and-replace across the files of a directory tree, writing each changed file back
 * in the encoding its first bytes suggest. DoReplace collects directories, using FindSubDirs when
 * recursing, and lists the matching files in each. It skips library and archive extensions and
 * reads each remaining file. It then either adds a line for the two command words or applies a
 * case-insensitive, single-line regex replacement. GetFileEncoding is called once per file before
 * the read, and the read falls back to the ANSI code page when the bytes are not valid UTF-8.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace Zallavio.SearchEngine.InstallTools
{
	public class FindFileReplace
	{

		/// <summary>
		/// Returns Encoding.Default unless the first bytes match one of the listed byte order
		/// marks; the file is opened and closed here, before DoReplace opens it again to read it.
		/// </summary>
		public static Encoding GetFileEncoding(string srcFile)
		{
			// *** Use Default of Encoding.Default (Ansi CodePage)
			System.Text.Encoding enc = System.Text.Encoding.Default;

			// *** Detect byte order mark if any - otherwise assume default
			byte[] buffer = new byte[5];
			FileStream file = new FileStream(srcFile, FileMode.Open);
			file.Read(buffer, 0, 5);
			file.Close();
			if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
				enc = System.Text.Encoding.UTF8;
			else if (buffer[0] == 0xfe && buffer[1] == 0xff)
				enc = Encoding.BigEndianUnicode;
			else if (buffer[0] == 0xff && buffer[1] == 0xfe)
				enc = Encoding.Unicode;
			else if (buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
				enc = Encoding.GetEncoding("UTF32");
			else if (buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76)
				enc = Encoding.UTF7;
			return enc;
		}

		public static void DoReplace(string dirPath, string fileExt, string findPat, string replace, bool recurse, bool noBOM)
		{
			DoReplace(dirPath, fileExt, findPat, replace, recurse, noBOM, false);
		}

		/// <summary>
		/// When specificFile is true, fileExt is used as a full search pattern such as a file name;
		/// otherwise it is an extension, with or without its dot.
		/// </summary>
		public static void DoReplace(string dirPath, string fileExt, string findPat, string replace, bool recurse, bool noBOM, bool specificFile)
		{
			try
			{
				// These tokens let callers pass quotes and square brackets in the pattern; they
				// are unescaped before the regex is built and before the INSERTLINE and APPENDLINE
				// checks.
				findPat = findPat.Replace("&quot;", "\"");
				findPat = findPat.Replace("&sqrop;", "[");
				findPat = findPat.Replace("&sqrcl;", "]");
                            

				Regex regexObj = new Regex(findPat, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                
                        
				ArrayList allDirs = new ArrayList();
				ArrayList allFiles = new ArrayList();

				if (recurse)
				{
					allDirs = FindSubDirs(dirPath);
				}
				else
				{
					allDirs.Add(dirPath);
				}

				foreach (string dir in allDirs)
				{
					if (!specificFile)
					{
						// Example: "txt" becomes "*.txt", and ".txt" also becomes "*.txt" because
						// it already holds a dot.
						allFiles.AddRange(Directory.GetFiles(dir, "*" + (fileExt.IndexOf(".")==-1?".":"")  + fileExt));
					}
					else
					{
						allFiles.AddRange(Directory.GetFiles(dir, fileExt));
					}
				}
                            
				foreach (string file in allFiles)
				{
					if (!file.ToLower().EndsWith(".dll") && !file.ToLower().EndsWith(".pdb") && !file.ToLower().EndsWith(".zip") && !file.ToLower().EndsWith(".rar"))
					{

						System.Text.Encoding fileEnc = GetFileEncoding(file);
                                    
						// A file with no recognised mark is written back as UTF-8, unless decoding
						// it as UTF-8 fails below.
						if (fileEnc == System.Text.Encoding.Default) {fileEnc = System.Text.Encoding.UTF8;};

						if(fileEnc == System.Text.Encoding.UTF8)
						{
							if(noBOM)
							{
								fileEnc = new UTF8Encoding(false);
								Console.WriteLine("nobom");
							}
						}

						// The reader detects the byte order mark on its own, so the text read
						// matches the encoding chosen above for writing back. A file without one
						// whose bytes are not UTF-8 is read, and written back, in the ANSI code
						// page.
						StreamReader sr = new StreamReader(file, new UTF8Encoding(false, true), true);
						String str;
						try
						{
							str = sr.ReadToEnd();
						}
						catch (DecoderFallbackException)
						{
							sr.Close();
							sr = new StreamReader(file, System.Text.Encoding.Default);
							str = sr.ReadToEnd();
							fileEnc = System.Text.Encoding.Default;
						}
						sr.Close();

						// INSERTLINE and APPENDLINE are command words rather than patterns: the
						// replace text becomes a new first or last line of the file.
						if (findPat == "INSERTLINE")
						{
							using (StreamWriter sw = new StreamWriter(file, false, fileEnc))
							{
								sw.WriteLine(replace);
								sw.Write(str);
							}
						}
						else if (findPat == "APPENDLINE")
						{
							using (StreamWriter sw = new StreamWriter(file, false, fileEnc))
							{
								sw.Write(str);
								sw.WriteLine(replace);
							}
						}
						else
						{
							// Files without a match are never rewritten, so their bytes stay as
							// they were.
							if ( regexObj.Matches(str).Count > 0 )
							{
								// Regex group references such as $1 still work; only &quot; and a
								// literal \r\n in the replacement are unescaped first.
								String outputStr = regexObj.Replace(str, replace.Replace("&quot;", "\"").Replace("\\r\\n", "\r\n"));
								using (StreamWriter sw = new StreamWriter(file, false, fileEnc))
								{
									sw.Write(outputStr);
								}
							}
						}
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
				Console.Out.WriteLine("Directory not found: " + dirPath);
				// Both handlers print the directory path and then rethrow, so the caller still
				// sees the failure; files already rewritten stay rewritten.
				throw;
			}
			catch (IOException e)
			{
				Console.Out.WriteLine(e.Message + ": " + dirPath );
				throw e;
			}
		}

		/// <summary>
		/// Lists directories depth-first, starting with dir itself; a subdirectory whose path
		/// contains ".svn" anywhere is skipped along with everything beneath it.
		/// </summary>
		private static ArrayList FindSubDirs(string dir)
		{
			ArrayList subDirs = new ArrayList();
			subDirs.Add(dir);
			string[] allSubDirs = Directory.GetDirectories(dir);                        
			foreach (string subDir in allSubDirs)
			{
                                if (subDir.IndexOf(".svn") == -1)
                                    subDirs.AddRange(FindSubDirs(subDir));
			}
			return subDirs;
		}
	}
}
