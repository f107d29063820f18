/*
 * Runs a console test of the Filter class in four modes: file to file, stream to file, file to
 * stream and stream to stream. Each mode is a public method that takes the raw argument array and
 * first parses it into the private fields. It then builds a Filter through InitializeFilterClass,
 * sets the input, checks CanFilter before calling FilterTo, and optionally prints format
 * information and writes summary metadata. The file-to-file mode uses the longer parser and
 * applies config options and per-document settings, while the other three share the shorter
 * parser. Every mode shuts the filter down in a finally block and prints any exception's message
 * instead of rethrowing it.
 */
namespace FilterSample
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using Autonomy.API.Filter;


    class TestFilter
    {

        /// <summary>
        /// Both parsers take the output and input paths from the last two arguments. The other
        /// string fields stay null unless their option supplies a value, and null means that
        /// setting is never passed to the filter.
        /// </summary>
        private string m_outFile = null;
        private string m_inFile = null;
        private string m_filterDirectory = null;
        /// <summary>
        /// Both charset names stay KVCS_UNKNOWN unless -sc or -tc replaces them. In file-to-file
        /// mode the source name is always assigned to the filter, and the target name feeds the
        /// constructor choice in InitializeFilterClass.
        /// </summary>
        private string m_sourceCharSet = "KVCS_UNKNOWN";
        private string m_targetCharSet = "KVCS_UNKNOWN";
        private string m_xmlConfigFile = null;
        private string m_tempDir = null;
        private string m_OOPSrcFile = null;

        /// <summary>
        /// The parsers never set m_getSummaryInfo without also setting m_summaryFile, and
        /// OutputSummaryInfo relies on this to open its output file. The -ia option sets both this
        /// flag and m_getSummaryInfoAll.
        /// </summary>
        private bool m_getSummaryInfo = false;
        private bool m_getSummaryInfoAll = false;       
        private bool m_getTaggedContent = false;
        private string m_summaryFile = null;
        private bool m_getDocInfo = false;
        private bool m_includeRevisionMarks = false;
        /// <summary>
        /// Set only by -dr, together with m_filterDirectory, so the directory is assigned to the
        /// filter only when the option was given.
        /// </summary>
        private bool m_setFilterDirectory = false;
        private bool m_NoEmbeddedObject = false;
        private bool m_SkipEmbeddedFont = false;
        /// <summary>
        /// Zero means no timeout is pushed to the filter. A non-zero value comes from -fto through
        /// uint.Parse.
        /// </summary>
        private uint m_filterTimeout = 0;
        private bool m_showHiddenText = false;
        private bool m_filterLogicalOrder = false;

        //
        //see KVFilter::PDFLogicalOrder.
        //
        private int m_PDFLogicalOrder = (int)PDFLogicalOrder.PDFLogicalOrderUnknown;

        //
        // see KVFilter.KVFLAGS.
        //
        private uint m_filterFlags = 0x10000000;


        #region "Test Functions"
        /// <summary>
        /// Parses with ProcessFT1Command, builds the filter, applies config options, the source
        /// charset and every optional per-document setting, then filters m_inFile straight into
        /// m_outFile.
        /// </summary>
        public void TestFilterFiletoFile(string[] args)
        {
            Filter objFilter = null;

            try
            {
                // Parsing runs inside the try block. A malformed or negative -fto value therefore
                // makes uint.Parse throw, and the generic catch prints only its message.
                if (!ProcessFT1Command(args))
                    return;

                Console.WriteLine("*** filtering file to file ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);

                objFilter = InitializeFilterClass();

                // Config options are set right after construction, before the input source and the
                // other settings.
                SetupConfigOption(objFilter);

                objFilter.SourceCharSet = m_sourceCharSet;

                // The file path itself is handed to the filter as input, so no stream is opened in
                // this mode.
                objFilter.SetInputSource(m_inFile);

                if (m_includeRevisionMarks)
                    objFilter.IncludeRevisionMark();

                if (m_NoEmbeddedObject)
                    objFilter.NoEmbeddedObject = true;

                // Pushed only when -pdfauto, -pdfltr or -pdfrtl chose a value. If several appear,
                // the last one on the command line wins because each overwrites the field.
                if (m_PDFLogicalOrder != (int)PDFLogicalOrder.PDFLogicalOrderUnknown)
                    objFilter.PDFLogicalOrder = m_PDFLogicalOrder;

                if (m_SkipEmbeddedFont)
                    objFilter.SkipEmbeddedFont = true;

                // The filter's TimeOut is left untouched unless -fto gave a non-zero number.
                if (m_filterTimeout != 0)
                    objFilter.TimeOut = m_filterTimeout;

                if (m_showHiddenText)
                    objFilter.ShowHiddenText = true;

                if (m_getSummaryInfoAll)
                    objFilter.GetAllMetadata = true;

                if (m_getTaggedContent)
                    objFilter.GetTaggedContent = true;

                if (m_filterLogicalOrder)
                    objFilter.FilterLogicalOrder = true;

                // When CanFilter is false, nothing is written to the output file, but the charset
                // line and the optional doc info and summary output below still run.
                if (objFilter.CanFilter())
                    objFilter.FilterTo(m_outFile);
                else 
                    Console.WriteLine("FilterFileToFile can NOT filter the input file " + m_inFile);

                // Read back from the filter after the filtering attempt, so it is printed whether
                // or not FilterTo ran.
                Console.WriteLine("Target Char Set: " + objFilter.TargetCharSet);

                if (m_getDocInfo)
                    OutputDocFormatInfo(objFilter);

                if (m_getSummaryInfo)
                    OutputSummaryInfo(objFilter);
            }
            catch (FilterException e)
            {
                Console.Write(e.Message);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            finally
            {
                // objFilter stays null when parsing fails or construction throws, so shutdown is
                // called only for a filter that was actually created.
                if (objFilter != null)
                    objFilter.ShutdownFilter();
            }

            
        }

        /// <summary>
        /// Follows the same flow as file-to-file mode, but feeds an opened FileStream as input. It
        /// uses ProcessCommand, which sets no charset, config or per-document options, so none are
        /// applied here.
        /// </summary>
        public void TestFilterStreamtoFile(string[] args)
        {
            Filter objFilter = null;

            try
            {
                // ProcessCommand has already printed the usage text when it returns false, so the
                // method just returns and the finally block sees a null filter.
                if (!ProcessCommand(args))
                    return;

                Console.WriteLine("*** filtering stream to file ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);

                objFilter = InitializeFilterClass();

                // Opened read-only with FileMode.Open, which throws if the input path does not
                // exist. The generic catch then prints that message.
                FileStream stream = new FileStream(m_inFile, FileMode.Open, FileAccess.Read);

                objFilter.SetInputSource(stream);

                if (objFilter.CanFilter())
                    objFilter.FilterTo(m_outFile);
                else
                    Console.WriteLine("TestFilterStreamtoFile can NOT filter the input stream. ");


                if (m_getDocInfo)
                    OutputDocFormatInfo(objFilter);

                if (m_getSummaryInfo)
                    OutputSummaryInfo(objFilter);
            }
            catch (FilterException e)
            {
                Console.Write(e.Message);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            finally
            {
                if (objFilter != null)
                    objFilter.ShutdownFilter();
            }
        }

        /// <summary>
        /// Filters the input file into an in-memory stream and then copies the bytes to m_outFile.
        /// The whole filtered result is therefore held in memory before anything reaches disk.
        /// </summary>
        public void TestFilterFileToStream(string[] args)
        {
            Filter objFilter = null;
         
            byte[] Buffer;

            try
            {
                if (!ProcessCommand(args))
                    return;

                Console.WriteLine("*** filtering file to stream ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);
                objFilter = InitializeFilterClass();
                objFilter.SetInputSource(m_inFile);
              
                if (objFilter.CanFilter())
                {
                    // The MemoryStream is created only after CanFilter succeeds, so an
                    // unfilterable input leaves the output file untouched.
                    MemoryStream memStm = new MemoryStream();
                    objFilter.FilterTo(memStm);

                    // Rewinds to the start so the Read below begins at the first byte, whatever
                    // position the write left behind.
                    memStm.Seek(0, SeekOrigin.Begin);

                    // Length is a long, and the int casts here and in the write assume the output
                    // fits in an int-sized array. For example, 5,000 bytes of output gives a
                    // 5,000-byte buffer that is copied in a single Read.
                    Buffer = new byte[memStm.Length];
                    memStm.Read(Buffer,0,(int)(memStm.Length));

                    // FileMode.Create replaces any existing output file, so a second run does not
                    // append to the first run's text.
                    FileStream stm = new FileStream(m_outFile, FileMode.Create, FileAccess.Write);
                    BinaryWriter writer = new BinaryWriter(stm);
                    writer.Write(Buffer, 0, (int)(memStm.Length));
                    // The writer is flushed and closed before the underlying FileStream, so every
                    // buffered byte reaches the file.
                    writer.Flush();
                    writer.Close();
                    stm.Close();

                    memStm.Close();
                }
                else
                    Console.WriteLine("TestFilterFileToStream can NOT filter the input file " + m_inFile);


                if (m_getDocInfo)
                    OutputDocFormatInfo(objFilter);

                if (m_getSummaryInfo)
                   OutputSummaryInfo(objFilter);
            }
            catch(FilterException e)
            {
                Console.Write(e.Message);
            }
            catch(Exception e)
            {
                Console.Write(e.Message);
            }
            finally
            {
                if (objFilter != null)
                   objFilter.ShutdownFilter();
            }
        }

        /// <summary>
        /// Reads from a FileStream and writes into a MemoryStream, then copies the collected bytes
        /// to m_outFile just as the file-to-stream mode does.
        /// </summary>
        public void TestFilterStreamToStream(string[] args)
        {
            Filter objFilter = null;
           
            byte[] Buffer;
            
            try
            {
                if (!ProcessCommand(args))
                    return;

                Console.WriteLine("*** filtering stream to stream ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);
                objFilter = InitializeFilterClass();

                FileStream inStream = new FileStream(m_inFile, FileMode.Open, FileAccess.Read);
                MemoryStream outStream = new MemoryStream();

                objFilter.SetInputSource(inStream);

                // Uses the CanFilter overload that takes the input stream, unlike the other three
                // modes, which call the parameterless one after setting the input source.
                if (objFilter.CanFilter(inStream))
                {
                    objFilter.FilterTo(outStream);

                    // Rewinds the output stream so the copy starts at offset zero.
                    outStream.Seek(0, SeekOrigin.Begin);

                    Buffer = new byte[outStream.Length];
                    outStream.Read(Buffer,0,(int)(outStream.Length));

                    FileStream stm = new FileStream(m_outFile, FileMode.Create, FileAccess.Write);
                    BinaryWriter writer = new BinaryWriter(stm);
                    writer.Write(Buffer, 0, (int)(outStream.Length));
                    writer.Flush();
                    writer.Close();
                    stm.Close();

                    outStream.Close();
                }
                else
                    Console.WriteLine("TestFilterStreamToStream can NOT filter the input stream. ");

                // The input stream is closed after filtering but before the doc info and summary
                // queries, which use only the filter object.
                inStream.Close();

                if (m_getDocInfo)
                    OutputDocFormatInfo(objFilter);

                if (m_getSummaryInfo)
                    OutputSummaryInfo(objFilter);
            }
            catch(FilterException e)
            {
                Console.Write(e.Message);
            }
            catch(Exception e)
            {
                Console.Write(e.Message);
            }
            finally
            {
                if (objFilter != null)
                    objFilter.ShutdownFilter();
            }
        }

        #endregion

        #region "Common routines"
        /// <summary>
        /// Builds the Filter that every mode uses, choosing license data and a constructor from the
        /// parsed fields, and applies the -dr directory if one was given.
        /// </summary>
        private Filter InitializeFilterClass()
        {
            Filter objFilter = null;
            
            LicenseInfo licInfo = null;
            // Both environment variables must be set to be used. If either is missing, the fixed
            // literal organization and key strings below are used instead.
            string org = Environment.GetEnvironmentVariable("KV_SAMPLE_PROGRAM_LICENSE_ORGANIZATION");
            string key = Environment.GetEnvironmentVariable("KV_SAMPLE_PROGRAM_LICENSE_KEY");
            if (org != null && key != null)
            {
                licInfo = new LicenseInfo(org, key);
            }
            else
            {
                licInfo = new LicenseInfo("<LICENSE_ORGANIZATION>", "<LICENSE_KEY>");
            }
            
            // The three-argument constructor is chosen when a target charset was given or any flag
            // bit is set. With the default flags of 0x10000000 the condition holds even without
            // -tc, so the constructor then receives KVCS_UNKNOWN as the target charset.
            if (m_targetCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
                objFilter = new Filter(m_targetCharSet, m_filterFlags, licInfo);

            else
                objFilter = new Filter(licInfo);

            if (m_setFilterDirectory)
                objFilter.FilterDirectory = m_filterDirectory;
         
            return objFilter;
        }

        /// <summary>
        /// Sends up to three ConfigOption objects to the filter, one for each path supplied on the
        /// command line. Each carries the path as its data, a type naming which setting it is, and
        /// the KVCONFIG_DEFALUTVALUE value. Only file-to-file mode calls it.
        /// </summary>
        private void SetupConfigOption(Filter objFilter)
        {
    
            // The -co value becomes a KVCO_NAME option, and the -ct value becomes a KVCO_TEMP_DIR
            // option below.
            if (m_OOPSrcFile != null)
            {
                ConfigOption option = new ConfigOption();
                option.ConfigOptionData = m_OOPSrcFile;
                option.ConfigOptionType = (int)CONFIGOPTIONTYPE.KVCO_NAME;
                option.ConfigOptionValue = (int)CONFIGOPTVALUE.KVCONFIG_DEFALUTVALUE;
                objFilter.SetConfigOption(option);
            }

            if (m_tempDir != null)
            {
                ConfigOption option = new ConfigOption();
                option.ConfigOptionData = m_tempDir;
                option.ConfigOptionType = (int)CONFIGOPTIONTYPE.KVCO_TEMP_DIR;
                option.ConfigOptionValue = (int)CONFIGOPTVALUE.KVCONFIG_DEFALUTVALUE;
                objFilter.SetConfigOption(option);
            }

            // An XML config path that does not exist on disk is skipped without any message,
            // rather than passed to the filter.
            if ((m_xmlConfigFile != null) && (File.Exists(m_xmlConfigFile)))
            {
                ConfigOption option = new ConfigOption();
                option.ConfigOptionData = m_xmlConfigFile;
                option.ConfigOptionType = (int)CONFIGOPTIONTYPE.KVCO_CONFIG_FILE;
                option.ConfigOptionValue = (int)CONFIGOPTVALUE.KVCONFIG_DEFALUTVALUE;

                objFilter.SetConfigOption(option);

            }
        }
		
		/// <summary>
		/// Prints the format description the filter reports for the current input. Nothing is
		/// printed when GetDocFormatInfo returns null.
		/// </summary>
		private void OutputDocFormatInfo(Filter objFilter)
        {
            DocFormatInfo info = objFilter.GetDocFormatInfo();
            if (info != null)
            {
                Console.WriteLine("\nDocument format information: \n");
                Console.WriteLine("Document class:  " + info.DocumentClass);
                Console.WriteLine("Document format: " + info.DocumentFormat);
                Console.WriteLine("Format version:  " + info.FormatVersion);
                Console.WriteLine("Other attributes:");
                // Each attribute line is printed only when its flag is true, so the "Other
                // attributes:" heading can appear with nothing under it.
                if (info.AppleDoubleEncoded)
                    Console.WriteLine("Apple double encoded.");
                if (info.AppleSingleEncoded)
                    Console.WriteLine("Apple single encoded.");
                if (info.Encrypted)
                    Console.WriteLine("Encrypted.");
                if (info.MacBinaryEncoded)
                    Console.WriteLine("Mac binary encoded.");
                if (info.WangGDLencoded)
                    Console.WriteLine("Wang GDL encoded.");

                info = null;
            }
        }
		
        /// <summary>
        /// Prints every summary element to the console and writes the non-null names and data to
        /// m_summaryFile. When the filter returns no list, it returns without creating the file.
        /// </summary>
        private void OutputSummaryInfo(Filter objFilter)
        {
            List<SummaryInfoElement> summaryInfo = objFilter.GetSummaryInfo();
            if (summaryInfo == null)
                return;

            Console.WriteLine("\nSummary info (metadata in the source document) has been extracted.");

            // m_summaryFile is non-null here because every path that sets m_getSummaryInfo also
            // sets it. FileMode.Create replaces any earlier summary file.
            FileStream stm = new FileStream(m_summaryFile, FileMode.Create, FileAccess.Write);
            StreamWriter writer = new StreamWriter(stm);

            foreach (SummaryInfoElement element in summaryInfo)
            {
                // The console line is printed for every element even when its name or data is
                // null, while the file receives only the non-null parts.
                Console.WriteLine(element.ElementName + ". data: " + element.Data);
               
                //
                //write this element of the summary info to the summary file here. 
                //
                if (element.ElementName != null)
                    writer.WriteLine(" name: " + element.ElementName);

                if (element.Data != null)
                    writer.WriteLine(" data: " + element.Data);
                // Flushing after each element puts every element's lines on disk before the next
                // element is written.
                writer.Flush(); 
            }
            //
            //close the file after all the data has been written.
            //
            writer.Close();
            stm.Close();
        }
		/// <summary>
		/// Parses arguments for the stream modes. args[0] is the mode switch and is skipped, the
		/// last two entries are the input and output paths, and everything between is options.
		/// Returns false after printing the usage text on any problem. Fields are not reset first,
		/// so a second call on the same instance keeps earlier values and ORs more flag bits onto
		/// them.
		/// </summary>
		private bool ProcessCommand(string[] args)
        {
            bool ret = true;

            // Three arguments is the minimum: the mode switch, the input path and the output path.
            if (args.Length < 3)
            {
                printFT2Usage();
                ret = false;
            }
            else
            {
                m_outFile = args[args.Length - 1];
                m_inFile = args[args.Length - 2];

                int i;
                // Options occupy indices 1 through Length-3. The loop stops early once ret becomes
                // false, and -i advances i an extra step to consume its file name.
                for (i = 1; (i <= (args.Length - 3)) && ret == true; i++)
                {
                    if (args[i].ToLower() == "-i")
                    {
                        m_getSummaryInfo = true;
                        i++;
                        m_summaryFile = args[i];
                    }

                    else if (args[i].ToLower() == "-d")
                        m_getDocInfo = true;

                    else if (args[i].ToLower() == "-ip")
                        m_filterFlags = 0x80000000;

                    else if (args[i].ToLower() == "-h")
                        m_filterFlags |= 0x04000000;

                    else if (args[i].ToLower() == "-ht")
                    {
                        // -ht sets the same bit as -h plus one more. Because both use OR, giving
                        // -h and -ht together gives the same result as -ht alone.
                        m_filterFlags |= 0x04000000;
                        m_filterFlags |= 0x08000000;
                    }

                    else if (args[i].ToLower() == "-um")
                        m_filterFlags |= 0x02000000;

                    else if (args[i].ToLower() == "-ul")
                        m_filterFlags |= 0x01000000;

                    else if (args[i].ToLower() == "-umb")
                    {
                        // -umb and -ulb add the same extra bit on top of the -um or -ul bit.
                        // Because nothing clears a bit, giving both -um and -ul leaves both bits
                        // set.
                        m_filterFlags |= 0x00800000;
                        m_filterFlags |= 0x02000000;
                    }

                    else if (args[i].ToLower() == "-ulb")
                    {
                        m_filterFlags |= 0x00800000;
                        m_filterFlags |= 0x01000000;
                    }

                    else
                    {
                        Console.WriteLine("Invalid command line option!");
                        printFT2Usage();
                        ret = false;
                    }
                }
                // Catches a value-taking option that swallowed the input path. For example, with
                // args {-ft2, -i, in, out}, -i reads "in" as the summary file and i ends at 3,
                // which is greater than Length-2 (2). With {-ft2, -d, in, out}, i ends at 2 and
                // passes.
                if (i > args.Length - 2)
                {
                    Console.WriteLine("Invalid command line option!");
                    printFT2Usage();
                    ret = false;
                }
            }

            return ret;
        }


        /// <summary>
        /// Parses arguments for file-to-file mode using the same layout as ProcessCommand, with a
        /// wider option set. Options that take a value consume the next argument, and -ip replaces
        /// the whole flag word. The result is order-dependent: "-h -ip" leaves only 0x80000000,
        /// while "-ip -h" keeps the -h bit as well.
        /// </summary>
        private bool ProcessFT1Command(string[] args)
        { 
            bool ret = true;

            if (args.Length < 3)
            {
                printUsage();
                ret = false;
            }
            else
            {
                m_outFile = args[args.Length - 1];
                m_inFile = args[args.Length - 2];

                int i;
                // Matching uses ToLower, so options are case-insensitive. Any unrecognized
                // argument stops the loop and rejects the command line.
                for (i = 1; (i <= (args.Length - 3)) && ret == true; i++)
                {
                    if (args[i].ToLower() == "-sc")
                    {
                        // Each value-taking option (-sc, -i, -ia, -dr, -tc, -cx, -co, -ct, -fto)
                        // increments i here, so its value is never examined as an option itself.
                        i++;
                        m_sourceCharSet = args[i];
                    }
                    else if (args[i].ToLower() == "-i")
                    {
                        m_getSummaryInfo = true;
                        i++;
                        m_summaryFile = args[i];
                    }
                    else if (args[i].ToLower() == "-ia")
                    {
                        m_getSummaryInfo = true;
                        m_getSummaryInfoAll = true;
                        i++;
                        m_summaryFile = args[i];
                    }
                    else if (args[i].ToLower() == "-t")
                    {                        
                        m_getTaggedContent = true;
                    }
                    else if (args[i].ToLower() == "-d")
                        m_getDocInfo = true;
                    else if (args[i].ToLower() == "-dr")
                    {
                        // The directory is stored as given, with no existence check. It reaches
                        // the filter only through InitializeFilterClass.
                        m_setFilterDirectory = true;
                        i++;
                        m_filterDirectory = args[i];
                    }
                    else if (args[i].ToLower() == "-tc")
                    {
                        i++;
                        m_targetCharSet = args[i];
                    }
                    else if (args[i].ToLower() == "-ip")
                        m_filterFlags = 0x80000000;
                    else if (args[i].ToLower() == "-cx")
                    {
                        i++;
                        m_xmlConfigFile = args[i];
                    }
                    else if (args[i].ToLower() == "-co")
                    {
                        i++;
                        m_OOPSrcFile = args[i];
                    }
                    else if (args[i].ToLower() == "-ct")
                    {
                        i++;
                        m_tempDir = args[i];
                    }
                    else if (args[i].ToLower() == "-embeddedfont")
                        m_SkipEmbeddedFont = true;
                    else if (args[i].ToLower() == "-im")
                        m_includeRevisionMarks = true;
                    else if (args[i].ToLower() == "-ne")
                        m_NoEmbeddedObject = true;
                    else if (args[i].ToLower() == "-pdfauto")
                        m_PDFLogicalOrder = (int)PDFLogicalOrder.PDFLogicalOrderAuto;
                    else if (args[i].ToLower() == "-pdfltr")
                        m_PDFLogicalOrder = (int)PDFLogicalOrder.PDFLogicalOrderLeftToRight;
                    else if (args[i].ToLower() == "-pdfrtl")
                        m_PDFLogicalOrder = (int)PDFLogicalOrder.PDFLogicalOrderRightToLeft;
                    else if (args[i].ToLower() == "-h")
                        m_filterFlags |= 0x04000000;

                    else if (args[i].ToLower() == "-ht")
                    {
                        m_filterFlags |= 0x04000000;
                        m_filterFlags |= 0x08000000;
                    }

                    else if (args[i].ToLower() == "-um")
                        m_filterFlags |= 0x02000000;

                    else if (args[i].ToLower() == "-ul")
                        m_filterFlags |= 0x01000000;

                    else if (args[i].ToLower() == "-umb")
                    {
                        m_filterFlags |= 0x00800000;
                        m_filterFlags |= 0x02000000;
                    }

                    else if (args[i].ToLower() == "-ulb")
                    {
                        m_filterFlags |= 0x00800000;
                        m_filterFlags |= 0x01000000;
                    }
                    else if (args[i].ToLower() == "-fto")
                    {
                        i++;
                        // uint.Parse throws on text that is not a non-negative integer within uint
                        // range. Since this runs inside the caller's try block, the caller prints
                        // the message and skips filtering.
                        m_filterTimeout = uint.Parse(args[i]);
                    }
                    else if (args[i].ToLower() == "-sh")
                        m_showHiddenText = true;

                    else if (args[i].ToLower() == "-lo")
                        m_filterLogicalOrder = true;
                    
                    else
                    {
                        Console.WriteLine("Invalid command line option!");
                        printUsage();
                        ret = false;
                    }
                }
                // Runs the same check as in ProcessCommand. If the last option's value consumed
                // the input path, i passes Length-2 and the command line is rejected.
                if (i > args.Length - 2)
                {
                    Console.WriteLine("Invalid command line option!");
                    printUsage();
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Prints help for the -ft1 mode. ProcessFT1Command calls it on too few arguments or a
        /// rejected option.
        /// </summary>
        private void printUsage()
        {
            Console.WriteLine("\nUsage of Filter:");
            Console.WriteLine("FilterTestDotNet.exe -ft1 [options]  inputFile outputFile");
            Console.WriteLine("An Example would be something like this:");
            Console.WriteLine(@"FilterTestDotNet -ft1   ""C:\tmp\test.doc"" c:\tmp\test.doc.txt");
            Console.WriteLine("Or with options:");
            Console.WriteLine(@"FilterTestDotNet -ft1 -tc KVCS_UTF8  ""C:\tmp\test.doc"" c:\tmp\test.doc.txt");

            Console.WriteLine("Possible options are:");

            Console.WriteLine("General options >>>");
            Console.WriteLine("-i  summaryfile      : get doc summary info and output to summaryfile.");
            Console.WriteLine("-ia summaryfile      : get doc summary info and output to summaryfile, include all meta for pdfsr reader");
            Console.WriteLine("-d                   : get format information for a file.");
            Console.WriteLine("-dr filterdirectory  : specify filter working directory.");
            Console.WriteLine("-sc  KVCS_UTF8       : specify the source charset.");
            Console.WriteLine("-tc  KVCS_UTF8       : specify the output charset.");
            Console.WriteLine("-pdfauto             : Specify Logical Order output for the input PDF file.");
            Console.WriteLine("-pdfltr              : Specify that the input PDF file is left-to-right dominate for logical order.");
            Console.WriteLine("-pdfrtl              : Specify that the input PDF file is right-to-left dominate for logical order.");
            Console.WriteLine("-pdfraw              : Use config api to force raw order mode for pdfsr reader.");
            Console.WriteLine("-embeddedfont        : skip text using embedded font in PDF file.");
            Console.WriteLine("-cx xmlcofigfile     : specify the configuration file for XML reader.");
            Console.WriteLine("-co ooperrorlog      : specify the source filename to display in the out-of-process error log. ");
            Console.WriteLine("-ct tempfile         : specify the path to temporary files created during the conversion.");
            Console.WriteLine("-ip                  : enable in-process. Default is out-of-process.");
            Console.WriteLine("-im                  : enable include Revision Marks.");
            Console.WriteLine("-ne                  : no embedded object in WORD file.");
            Console.WriteLine("-h                   : filter header and footer.");
            Console.WriteLine("-ht                  : filter header and footer in tags.");
            Console.WriteLine("-um                  : MSBLSB output (for Unicode only).");
            Console.WriteLine("-ul                  : LSBMSB output (for Unicode only).");
            Console.WriteLine("-umb                 : MSBLSB output with byte order marker  (for Unicode only).");
            Console.WriteLine("-ulb                 : LSBMSB output with byte order marker  (for Unicode only).");
            Console.WriteLine("-fto                 : specify the filter timeout (in seconds).");
            Console.WriteLine("-sh                  : include hidden text.");
            Console.WriteLine("-t                   : Export tagged content for pdfsr reader\n");
            Console.WriteLine("-lo                  : Filter logical order\n");
            Console.WriteLine("\n");

        }



        /// <summary>
        /// Prints help for the -ft2, -ft3 and -ft4 modes, listing only the options ProcessCommand
        /// handles. ProcessCommand calls it when it rejects the arguments.
        /// </summary>
        private void printFT2Usage()
        {
            Console.WriteLine("\nUsage of Filter:");
            Console.WriteLine("FilterTestDotNet.exe -ft[2,3,4] [options]  inputFile outputFile");
            Console.WriteLine("ft2 -FilterStreamToFile, ft3 -FilterFileToStream, ft4 -FilterStreamToStream");
            Console.WriteLine("An Example would be something like this:");
            Console.WriteLine(@"FilterTestDotNet -ft[2,3,4]   ""C:\tmp\test.doc"" c:\tmp\test.doc.txt");

            Console.WriteLine("Possible options are:");

            Console.WriteLine("General options >>>");
            Console.WriteLine("-i  summaryfile      : get doc summary info and output to summaryfile.");
            Console.WriteLine("-d                   : get format information for a file.");
            Console.WriteLine("-ip                  : enable in-process. Default is out-of-process.");
            Console.WriteLine("-h                   : filter header and footer.");
            Console.WriteLine("-ht                  : filter header and footer in tags.");
            Console.WriteLine("-um                  : MSBLSB output (for Unicode only).");
            Console.WriteLine("-ul                  : LSBMSB output (for Unicode only).");
            Console.WriteLine("-umb                 : MSBLSB output with byte order marker  (for Unicode only).");
            Console.WriteLine("-ulb                 : LSBMSB output with byte order marker  (for Unicode only).");
            Console.WriteLine("\n");
           
        }
        #endregion
    }
}
