/*
 * Handles a VB6 user control by copying its input file, and a companion file when one exists, to
 * paths made from the input path by text replacement, overwriting any existing copies.
 */
using Spire.VBParser;
using System;
using System.IO;
using System.Reflection;

namespace Spire.TransKing.VBCS
{
    public class VB6UserControlCompiler : VBFileCompiler
    {
        public VB6UserControlCompiler(string InputVBFormFile, string OutputVB6Folder)
            : base(InputVBFormFile, OutputVB6Folder)
        {
        }


        protected override void Translator()
        {
            File.Copy(InputPath, InputPath.Replace(Module.a("", 13), Module.a("", 13)), true);
            string inputFormPath_vb = InputPath.Replace(Module.a("", 13), Module.a("", 13));

            // The companion file is optional, and File.Copy would throw if it were missing.
            if (File.Exists(inputFormPath_vb))
            {
                File.Copy(inputFormPath_vb, inputFormPath_vb.Replace(Module.a("", 13), Module.a("", 13)), true);
            }
        }

      
    }
}
