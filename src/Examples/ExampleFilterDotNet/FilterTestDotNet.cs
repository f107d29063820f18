/*
 * Runs a console sample that picks a job from its first argument. One branch hands the whole
 * argument array to one of four TestFilter routines. The other branch runs TestExtract, which
 * unpacks a container document into its sub files. ProcessCommand fills the TestExtract member
 * fields, InitializeFilterClass builds the Filter from those fields, and ExtractFile then walks
 * the document, so these three must run in that order. ExtractFile calls itself for extracted sub
 * files that need extraction of their own, reusing the same Filter instance and log writer.
 * Extract shuts the filter down at the end, whether or not extraction failed.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Autonomy.API.Filter;

namespace FilterSample
{
	class FilterTestDotNet
	{
		[STAThread]
		static void Main(string[] args)
		{
			// With no arguments at all, the same usage text as the "usage" case is printed and
			// nothing runs.
			if(args.Length >= 1)
			{
				switch(args[0])
				{
					case "-ft1": // call FilterFiletoFile
					{
						// The full argument array is passed on, including the "-ft1" switch itself
						// at index 0.
						TestFilter objTestFilter = new TestFilter();
						objTestFilter.TestFilterFiletoFile(args);
					}
					break;

					case "-ft2": // call FilterStreamtoFile
					{
						TestFilter objTestFilter = new TestFilter();
						objTestFilter.TestFilterStreamtoFile(args);	
					}
					break;

					case "-ft3": // call FilterFileToStream
					{
						TestFilter objTestFilter = new TestFilter();
						objTestFilter.TestFilterFileToStream(args);	
					}
					break;

					case "-ft4": // call FilterStreamToStream
					{
						TestFilter objTestFilter = new TestFilter();
						objTestFilter.TestFilterStreamToStream(args);	
					}
					break;
					case "-ex":
					{
						TestExtract objTestExtract = new TestExtract();
						objTestExtract.Extract(args);
					}
					break;					

					// An unknown first argument falls through to the usage listing, as does the
					// literal argument "usage".
					default:
						goto case "usage";				

					case "usage":
						Console.WriteLine("Command For Extraction:                  FilterTestDotNet -ex  [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterFiletoFile:            FilterTestDotNet -ft1 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterStreamtoFile:          FilterTestDotNet -ft2 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterFileToStream:          FilterTestDotNet -ft3 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterStreamToStream:        FilterTestDotNet -ft4 [options]  input_filename output_filename");
					break;
				}
			}
			else
			{
				Console.WriteLine("Command For Extraction:                  FilterTestDotNet -ex  [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterFiletoFile:            FilterTestDotNet -ft1 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterStreamtoFile:          FilterTestDotNet -ft2 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterFileToStream:          FilterTestDotNet -ft3 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterStreamToStream:        FilterTestDotNet -ft4 [options]  input_filename output_filename");
			} // end of if - else
		} // end of Main();
	} // end of FilterTestDotNet

	/// <summary>
	/// Holds the extraction settings parsed from the command line and the live Filter instance, so
	/// one object serves one Extract call from parsing to shutdown.
	/// </summary>
	class TestExtract
	{
		// constants
		public const int IO_METHOD_FILE = 0;
		public const int IO_METHOD_STREAM = 1;

		// member variables
		private Filter m_objFilter;
		/// <summary>
		/// Passed to the Filter constructor; the top bit is also tested in ExtractFile to decide
		/// whether streamed sub-file output gets written to disk.
		/// </summary>
		private uint m_filterFlags;
		private string m_userName;
		private string m_password;
		private string m_userIDFile;
		private bool m_createRootNode;
		private string m_filterDirectory;
		private string m_inFile;
		private string m_outFile;
		private string m_sourceCharSet;
		private string m_outputCharSet;
		private bool m_isLittleEnd;
		/// <summary>
		/// Either IO_METHOD_FILE or IO_METHOD_STREAM. Stream input also turns off recursive
		/// extraction of nested sub files.
		/// </summary>
		private int m_inputMethod;
		private int m_outputMethod;
		/// <summary>
		/// Logging happens only when this is true and m_outputFileName is set, which "-lg" always
		/// does together.
		/// </summary>
		private bool m_outputLogFile;
		private string m_outputFileName;
		/// <summary>
		/// Joined to bare file names by plain string concatenation, so it needs a trailing
		/// separator, e.g. "c:\\tmp\\" + "a.txt" gives "c:\\tmp\\a.txt".
		/// </summary>
		private string m_extractDir;
		/// <summary>
		/// FilterDirectory is assigned only when "-dr" set this, so the Filter keeps its own
		/// default otherwise.
		/// </summary>
		private bool m_setFilterDirectory;
		private bool m_createDir;
		private bool m_excludeMailHeader;
		private bool m_getFormattedBody;
		private bool m_allmeta;
		/// <summary>
		/// Both log objects stay null unless logging is on; ExtractFile tests m_logStreamWriter for
		/// null before every write.
		/// </summary>
		private FileStream m_logFile;
		private StreamWriter m_logStreamWriter;

        /// <summary>
        /// The defaults are file input and file output, with sub-file directories created and every
        /// other option off, until ProcessCommand overrides them.
        /// </summary>
        public TestExtract()
		{
			m_objFilter = null;
			m_filterDirectory = null;
			m_inFile = null;
			m_outFile = null;
			m_filterFlags = 0x10000000u;
			m_inputMethod = IO_METHOD_FILE;
			m_outputMethod = IO_METHOD_FILE;

			m_sourceCharSet = null;
			m_outputCharSet = null;
			m_isLittleEnd = false;
			m_extractDir = null;
			m_userName = null;
			m_password = null;
			m_userIDFile = null;
			m_createRootNode = false;
			m_createDir = true;
			m_excludeMailHeader = false;
			m_getFormattedBody = false;
			m_outputLogFile = false;
			m_outputFileName = null;
			m_allmeta = false;
			m_logFile = null;
			m_logStreamWriter = null;
            m_setFilterDirectory = false;
		}

        /// <summary>
        /// FilterException and any other exception both end up as a console message, so a failed
        /// run still prints "Extraction is done!" and still returns normally.
        /// </summary>
        public void Extract(string[] args)
		{
			try
			{
				// set up the parameters
				if (false == ProcessCommand(args))
					return;

				// initialise the filter object
				InitializeFilterClass();

				//
				// extract file here
				//
				Console.WriteLine("*** extracting file  ***");
				Console.WriteLine("Input File - " + m_inFile);
				Console.WriteLine("Output File - " + m_outFile);

				// The log is opened before ExtractFile, so recursive calls for nested sub files
				// write into the same file.
				if (m_outputLogFile && m_outputFileName != null)
				{
					m_logFile = new FileStream(m_outputFileName, FileMode.Create, FileAccess.Write);
					m_logStreamWriter = new StreamWriter(m_logFile, Encoding.UTF8);
				}

				ExtractFile(m_inFile);

				if (m_outputLogFile && m_outputFileName != null)
				{
					m_logStreamWriter.Close();
					m_logFile.Close();
				}

			}
			catch (FilterException fex)
			{
				Console.Write(fex.Message);
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message);
			}
			finally
			{
				// Runs after success and after any caught exception, and releases the filter only
				// if InitializeFilterClass got far enough to create it.
				if (null != m_objFilter)
				{
					m_objFilter.ShutdownFilter();
					m_objFilter = null;
				}

				Console.WriteLine("Extraction is done!");
			} // end of try-catch-finally
		} // End of Extract()


        /// <summary>
        /// The license comes from two environment variables only when both are set; if either is
        /// missing, the constant pair is used instead.
        /// </summary>
        private void InitializeFilterClass()
		{
            LicenseInfo licInfo = null;
            string organizationName = System.Environment.GetEnvironmentVariable("KV_SAMPLE_PROGRAM_LICENSE_ORGANIZATION");
            string licenseKey = System.Environment.GetEnvironmentVariable("KV_SAMPLE_PROGRAM_LICENSE_KEY");

            if ((organizationName != null) && (licenseKey != null))
            {
                licInfo = new LicenseInfo(organizationName, licenseKey);
            }
            else
            {
                licInfo = new LicenseInfo(LicenseConstants.YOUR_LICENSE_ORGANIZATION, LicenseConstants.YOUR_LICENSE_KEY);
            }

			// create the .NET Filter Object
            if (m_outputCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
            {
                // With the defaults, m_outputCharSet is null, and null != "KVCS_UNKNOWN" is true,
                // so this three-argument constructor is used and receives a null charset.
                m_objFilter =
                    new Filter(m_outputCharSet, m_filterFlags, licInfo);
            }
            else
            {
                m_objFilter = new Filter(licInfo);
            }
            // The directory must be set after construction because it is a property on the created
            // Filter.
            if (m_setFilterDirectory)
            {
                m_objFilter.FilterDirectory = m_filterDirectory;
            }
		} // End of InitializeFilterClass();

		/// <summary>
		/// Opens one document, logs its main info, then extracts each sub file by index and
		/// recurses into the extracted ones. Each call opens its own extract ID and closes it
		/// before returning.
		/// </summary>
		private void ExtractFile(string inputFile)
		{
			// open the main document first. It returns an extract ID
			long extractID = 0;
			
			// the following variables are used for extraction of sub files
			int ct = 0;

			// Filter OpenDocumentEx configurations
			ExtractOpenDocConfig oDocConfig = new ExtractOpenDocConfig();

			// Filter ExtractSubFileEx configurations
			ExtractSubFileExtractInfo subFileExtractInfo = null;
			ExtractSubFileExtractConfig subFileExtractConfig = new ExtractSubFileExtractConfig();

			// set the configurations
			oDocConfig.UserName = m_userName;
			oDocConfig.Password = m_password;
			oDocConfig.UserIDFile = m_userIDFile;
			oDocConfig.CreateRootNode = m_createRootNode;
			oDocConfig.ExtractDirectory = m_extractDir;

            if (m_inputMethod == IO_METHOD_FILE)
			{
				// File mode passes the path straight to the filter; stream mode opens the file
				// here and passes the stream instead.
				extractID = m_objFilter.ExtractOpenDocumentEx(inputFile,
                                                              oDocConfig);
			}
			else // input as stream
			{
				FileStream fileStream = new FileStream(inputFile, FileMode.Open);
				extractID = m_objFilter.ExtractOpenDocumentEx(fileStream, oDocConfig);
			}

			// get the main file info
			ExtractMainFileInfo mainFileInfo = m_objFilter.ExtractGetMainFileInfo(extractID);
			Encoding outputEncoding = Encoding.UTF8;
			
			// Without main file info, the document is closed right away and no sub files are
			// visited.
			if (null == mainFileInfo)
			{
				if (null != m_logStreamWriter)
				{
					m_logStreamWriter.Write("extGetMainFileInfo returns null");
				}
				m_objFilter.ExtractCloseDocument(extractID);
			}
			else
			{
				// Each sub file is addressed by its index ct, from 0 up to NumSubFiles - 1.
				int numSubFiles = mainFileInfo.NumSubFiles;
				if (null != m_logStreamWriter)
				{
					m_logStreamWriter.Write("\n\n\nInformation on main "
                                            + inputFile + " >>>\n");
					m_logStreamWriter.Write("number of sub files: "
                                            + numSubFiles.ToString() + "\n");
					m_logStreamWriter.Write("charset       : "
                                            + mainFileInfo.Charset + "\n");
					m_logStreamWriter.Write("doc class     : "
                                            + mainFileInfo.DocFormatInfo.DocumentClass
                                            + "\n");
					m_logStreamWriter.Write("doc format    : "
                                            + mainFileInfo.DocFormatInfo.DocumentFormat
                                            + "\n");
					m_logStreamWriter.Write("doc version   : "
                                            + mainFileInfo.DocFormatInfo.FormatVersion.ToString()
                                            + "\n");
				}

				//
				// set metadata output information
				//
				if (m_allmeta)
				{
					ExtractSubFileMetaConfig metaConfig = new ExtractSubFileMetaConfig();
					// we don't specify metaConfig.IDs and 
					// metaConfig.Names, hence we take all
					m_objFilter.SetMetaConfig(m_sourceCharSet,
                                              m_outputCharSet,
                                              m_isLittleEnd);
				}

				// extract parts of the main document
				for (ct = 0; ct < mainFileInfo.NumSubFiles; ct++)
				{
					// A FilterException for one sub file is logged and printed, and the loop moves
					// on to the next index. Any other exception type leaves the loop and reaches
					// the handlers in Extract.
					try
					{
                        ExtractSubFileInfo subFileInfo =
                            m_objFilter.ExtractGetSubFileInfo(extractID, ct);
						if (null != m_logStreamWriter)
						{
							m_logStreamWriter.Write("\nExtract sub file  : " 
                                                    + subFileInfo.SubFileName
                                                    + "\n");
							// Only image sub files get a type line, and the first matching flag
							// wins in the order embedded image, icon, content, preview.
							if (subFileInfo.Image)
							{
								if (subFileInfo.EmbeddedImage)
								{
									m_logStreamWriter.Write("Sub file type     : "
                                                            + "Embedded image\n");
								}
								else if (subFileInfo.EmbeddedIcon)
								{
									m_logStreamWriter.Write("Sub file type     : "
                                                            + "Embedded icon\n");
								}
								else if (subFileInfo.EmbeddedContent)
								{
									m_logStreamWriter.Write("Sub file type     : "
                                                            + "Embedded content\n");
								}
								else if (subFileInfo.EmbeddedPreview)
								{
									m_logStreamWriter.Write("Sub file type     : "
                                                            + "Embedded preview\n");
								}
								else
								{
									m_logStreamWriter.Write("Sub file type     : "
                                                            + "Uncategorised image\n");
								}
							}
						}

						// This test comes after logging, so external sub files still appear in the
						// log even though they are not extracted.
						if (subFileInfo.External)
							continue; // external sub files are skipped

						// extract the sub file into file

						// set up the parameters for subfile extraction
						subFileExtractConfig.FilePath = subFileInfo.SubFileName;
						// The config object is shared by every iteration, so each field is
						// reassigned for every sub file before the extraction call.
						subFileExtractConfig.ExtractDirectory = m_extractDir;
						subFileExtractConfig.CreateDirectory = m_createDir;
						subFileExtractConfig.OverWrite = true;

						subFileExtractConfig.ExcludeMailHeader = m_excludeMailHeader;
						subFileExtractConfig.GetFormattedBody = m_getFormattedBody;

						subFileExtractConfig.SourceCharset = m_sourceCharSet;
						subFileExtractConfig.TargetCharset = m_outputCharSet;
						subFileExtractConfig.LittleEndian = m_isLittleEnd;

						// A fresh buffer is made for each sub file; it is attached to the config
						// only in stream output mode.
						MemoryStream outputStream = new MemoryStream();
						if (m_outputMethod == IO_METHOD_STREAM)
						{
							subFileExtractConfig.OutputIsStream = true;
							subFileExtractConfig.OutputStream = outputStream;
						}

						// do the extraction of the sub file
						subFileExtractInfo = null;
						// Folders are not extracted, so subFileExtractInfo stays null for them and
						// no recursion follows.
						if (!subFileInfo.Folder)
						{
							subFileExtractInfo =
                                m_objFilter.ExtractSubFile(extractID, ct,
                                                           subFileExtractConfig);
						}

						// metadata
						int[] pIDs = null;
						// Both selectors stay null here, so the first branch below, the overload
						// without IDs or names, is the one called. Setting pIDs or pNames would
						// pick the ID or name overload instead.
						string[] pNames = null;

						ExtractSubFileMetadata sdMetaInfo = null;
						if (m_allmeta)
						{
							if ((null == pIDs) && (null == pNames))
								sdMetaInfo = m_objFilter.ExtractGetSubFileMetadata
                                    (extractID, ct);
							else if (null != pIDs)
								sdMetaInfo = m_objFilter.ExtractGetSubFileMetadata
                                    (extractID, ct, pIDs);
							else
								sdMetaInfo = m_objFilter.ExtractGetSubFileMetadata
                                    (extractID, ct, pNames);
						}

						if ((null != sdMetaInfo) && (null != m_logStreamWriter))
						{
							List<MetadataInfo> metaInfos = sdMetaInfo.MetadataInfo;

							m_logStreamWriter.Write("\nMetadata of "
                                                    + subFileInfo.SubFileName
                                                    + ">>>\n");
							foreach (MetadataInfo metaInfo in metaInfos)
							{
								// Entries with neither Data nor DataString are skipped entirely.
								if (!((null == metaInfo.Data) && (null == metaInfo.DataString)))
								{
									if (metaInfo.DataID > 0)
									{
										// Prints the ID in lowercase hex; for example, an ID of 26
										// is written as "META ID: 0x1a".
										string idString = metaInfo.DataID.ToString("x");
										m_logStreamWriter.Write("\nMETA ID: 0x" + idString);
										// an abbrev. way to check the scenario
										// when null != metaInfo.Data
										if (null == metaInfo.DataName)
											m_logStreamWriter.Write("\n");
									}

									// this is only applicable for metadata
									// extracted with info. on names.
									if (null != metaInfo.DataName)
									{
										m_logStreamWriter.Write("\nMETA Name: "
                                                                + metaInfo.DataName
                                                                + "\n");
									}
									// Also runs when only Data is set; a null string passed to
									// StreamWriter.Write writes nothing.
									m_logStreamWriter.Write(metaInfo.DataString);
								} // end of the if-check of null == metaInfo.Data
							} // end of the foreach-loop
						} // end of the if check (sdMetaInfo != NULL)

						Stream outStream = subFileExtractConfig.OutputStream;
						// Streamed output is copied to disk only when "-os" chose stream output
						// and "-ip" set the 0x80000000 bit, so outStream here is always the
						// MemoryStream from this iteration.
						if( (m_outputMethod == IO_METHOD_STREAM) && 
							((m_filterFlags & 0x80000000u) == 0x80000000u) )
						{
							// The filter leaves the position at the end of what it wrote, so the
							// stream is rewound before reading it back.
							outStream.Seek(0, SeekOrigin.Begin); //goto the start of the output buffer
							// writing the output stream to file
							byte[] pFileBuffer = new byte[outStream.Length];
							outStream.Read(pFileBuffer, 0, (int)outStream.Length);

							// For "dir/a.txt", the index is 3 and the name becomes "a.txt". A
							// slash at index 0 or no slash at all keeps the whole name, which
							// Path.GetFileName then reduces.
							int objNameSt = subFileInfo.SubFileName.LastIndexOf("/");
							string strFileName ="";
							if( objNameSt > 0 && objNameSt < subFileInfo.SubFileName.Length )
							{
								strFileName = subFileInfo.SubFileName.Substring(objNameSt + 1);
							}
							else
							{
								strFileName = subFileInfo.SubFileName;
							} // end of if - else

							// keep only the final name component so the file lands in the extract directory
							strFileName = Path.GetFileName(strFileName);

							// Empty, "." and ".." names would not name a file inside the extract
							// directory, so nothing is written for them.
							if (!string.IsNullOrEmpty(strFileName) && strFileName != "." && strFileName != "..")
							{
								// The name is appended directly to m_extractDir with no separator
								// in between, and FileMode.Create overwrites any existing file of
								// that name.
								FileStream fileStream = new FileStream(m_extractDir + strFileName, FileMode.Create, FileAccess.Write);
								BinaryWriter strWriter = new BinaryWriter(fileStream);
								strWriter.Write(pFileBuffer, 0, (int)outputStream.Length);
								strWriter.Flush();
								strWriter.Close();
								fileStream.Close();
							}

							// Closing the buffer here happens only in this branch; in file output
							// mode the filter wrote the sub file itself.
							outStream.Close();
						} // end of if

						// we sometimes get the sub file with a full path,
						// and sometimes get just a file name because some times 
						// the sub file is written to a temp folder created on the fly
						// the following is a general checking-routine to get it working
						string extractSubFileName = null;
						// The filter may report a full path or only a file name. Only the
						// file-name case is prefixed with m_extractDir, and FilePath takes
						// precedence when both are set.
						if (null != subFileExtractInfo)
						{
							if (null != subFileExtractInfo.FilePath)
							{
								extractSubFileName = subFileExtractInfo.FilePath;
							}
							else if (null != subFileExtractInfo.FileName)
							{
								extractSubFileName = subFileExtractInfo.FileName;
                                // Uses the same unseparated concatenation as the stream branch
                                // above.
                                extractSubFileName = m_extractDir + extractSubFileName;
							}					
						} // end of if

						if (null != extractSubFileName)
						{
							// extract nested sub files recursively
							if (subFileExtractInfo.NeedsExtraction 
								&& m_inputMethod != IO_METHOD_STREAM)
							{
								// Recursion opens the extracted file as a new document with a new
								// extract ID. Because extractSubFileName is non-null only when
								// subFileExtractInfo was set, subFileExtractInfo is always
								// non-null at this point.
								ExtractFile(extractSubFileName);
							}
						} // end of if
					}
					catch(FilterException fex)
					{
						if (null != m_logStreamWriter)
						{
							m_logStreamWriter.Write(fex.Message);
						}
						// The error code is printed to the console only; the log gets just the
						// message.
						Console.WriteLine(fex.Message + "\n" + fex.ErrorCode.ToString());
					}
				} // end of for loop

				// clean up any extracting resources
				m_objFilter.ExtractCloseDocument(extractID);
			}
		} // end of ExtractFile()

		/////////////////////////////////////////////////////////////////
		//
		// function: process the command options
		// args    : command line argument
		// return  : true if ok, false if fails for any reason
		//
		private bool ProcessCommand(string[] args)
		{
			// Expects args[0] to be "-ex", options from index 1 onward, then the input file and
			// output name as the last two entries.
			bool isValid = true;

			if (args.Length < 3)
			{
				this.printUsage();
				isValid = false;
			}
			else
			{
				// The output argument also becomes the default extract directory, so "-ex in.zip
				// c:\\tmp\\" extracts into "c:\\tmp\\" unless "-ed" overrides it.
				m_outFile = args[args.Length - 1];
				m_inFile = args[args.Length - 2];
				//
				// you can specify where an extracted file should go at the moment of extraction
				//
				m_extractDir = args[args.Length - 1];
				int i;
				// Options occupy indices 1 to Length - 3. The loop stops at the first unknown
				// option because isValid turns false.
				for (i = 1; (i < (args.Length - 2) && isValid); i++)
				{
					// Option names are matched case-insensitively through ToLower.
					if (args[i].ToLower() == "-ed")
					{
						// Options that take a value advance i past it, and that value can run into
						// the input file name; the check after the loop catches that case.
						i++;
						m_extractDir = args[i];
					}

					else if (args[i].ToLower() == "-sc")
					{
						i++;
						m_sourceCharSet = args[i];
					}

					else if (args[i].ToLower() == "-tc")
					{
						i++;
						m_outputCharSet = args[i];
					}

					else if (args[i].ToLower() == "-l")
					{
						m_isLittleEnd = true;
					}

					else if (args[i].ToLower() == "-is")
					{
						m_inputMethod = IO_METHOD_STREAM;
					}

					else if (args[i].ToLower() == "-os")
					{
						m_outputMethod = IO_METHOD_STREAM;
					}

					else if (args[i].ToLower() == "-u")
					{
						i++;
						m_userName = args[i];
					}

					else if (args[i].ToLower() == "-p")
					{
						i++;
						m_password = args[i];
					}

					else if (args[i].ToLower() == "-id")
					{
						i++;
						m_userIDFile = args[i];
					}

					else if (args[i].ToLower() == "-cr")
					{
						m_createRootNode = true;
					}

					else if (args[i].ToLower() == "-c")
					{
						// Sets the value the constructor already uses, so "-c" matters only to
						// undo an earlier "-nd" on the same command line.
						m_createDir = true;
					}

					else if (args[i].ToLower() == "-nd")
					{
						m_createDir = false;
					}

					else if (args[i].ToLower() == "-nh")
					{
						m_excludeMailHeader = true;
					}

					else if (args[i].ToLower() == "-f")
					{
						m_getFormattedBody = true;
					}

					else if (args[i].ToLower() == "-lg")
					{
						m_outputLogFile = true;
						i++;
						m_outputFileName = args[i];
					}
                    else if (args[i].ToLower() == "-dr")
                    {
                        m_setFilterDirectory = true;
                        i++;
                        m_filterDirectory = args[i];
                    }

                    else if (args[i].ToLower() == "-m")
                    {
                        m_allmeta = true;
                    }

                    else if (args[i].ToLower() == "-ip")
                    {
                        // Replaces the whole flag value instead of adding a bit, so the
                        // constructor default is dropped once "-ip" is given.
                        m_filterFlags = 0x80000000u;
                    }
                    else
                    {
                        Console.WriteLine("Invalid command line option!");
                        isValid = false;
                    } // end of the for checks
                }
				// A clean pass ends with i == Length - 2. For "-ex -u in out" (Length 4), "-u"
				// takes "in" as its value, i reaches 3 > 2, and the command is rejected.
				if (i > args.Length - 2)
				{
					Console.WriteLine("Invalid command line option!");
					isValid = false;
				}
			}

			return isValid;
		} // End of ProcessCommand()

		/////////////////////////////////////////////////////////////////
		//
		//	function: print out the usage of the program
		//
		private void printUsage()
		{
			// Lists the options that ProcessCommand accepts after "-ex"; the "-c" option is
			// accepted there but not shown in this text.
			Console.WriteLine("\nUsage of ExtractFilter:");
			Console.WriteLine("FilterTestDotNet.exe -ex [options] " +
				"inputFile outputDirectory");
			Console.WriteLine("An Example would be something like this:");
			Console.WriteLine("FilterTestDotNet -ex   \"C:\\tmp\\eudora.zip\" c:\\tmp\\");
			Console.WriteLine("Or with options:");
			Console.WriteLine("FilterTestDotNet -ex -ip \"C:\\tmp\\eudora.zip\" c:\\tmp\\");
			Console.WriteLine("Possible options are:");
			Console.WriteLine("\nGeneral options >>>");
			Console.WriteLine("-ed         : specify a suggested directory where sub files should be extracted");
			Console.WriteLine("-sc         : specify the source charset");
			Console.WriteLine("-tc         : specify the output charset");
			Console.WriteLine("-l          : byte order is little endian");
			Console.WriteLine("-is         : input as stream. Default is file.");
			Console.WriteLine("-os         : output as stream. Default is file.");
			// Enabling this is also what lets "-os" output be written to files, because
			// ExtractFile tests for the same flag bit.
			Console.WriteLine("-ip         : enable in-process. Default is out-of-process.");
			Console.WriteLine("-dr         : specify filter working directory.");

			Console.WriteLine("\nExtract method - Open document config options >>>");
			Console.WriteLine("-u          : specify a user name");
			Console.WriteLine("-p          : specify a password");
			Console.WriteLine("-id         : specify a user ID file");
			Console.WriteLine("-cr         : create an artificial root");

			Console.WriteLine("\nExtract method - Sub file extraction config options >>>");
			Console.WriteLine("-nd         : do not create the sub file directory structure");
			Console.WriteLine("-nh         : exclude mail header in output");
			Console.WriteLine("-f          : get formatted mail message body text in output");

			Console.WriteLine("\nExtract method - Sub file metadata extraction config options >>>");
			Console.WriteLine("-m          : specify the metadata output");
			Console.WriteLine("-lg logFileName    : output information to log file logFileName");
			Console.WriteLine("\n");
		}// End of printUsage()
	}// End of Class TestExtract
}
