/*
 * Registers the assembly with Grasshopper under a name and a fixed identifier; the icon,
 * description and author fields are left null or empty.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace MySubstractionComponent
{
    public class MySubstractionComponentInfo : GH_AssemblyInfo
    {
        public override string Name => "MySubstractionComponent";

        public override Bitmap Icon => null;

        public override string Description => "";

        public override Guid Id => new Guid("d9ad6f9d-7a4c-43ca-b157-d58ee5fe1d12");

        public override string AuthorName => "";

        public override string AuthorContact => "";
    }
    
}
