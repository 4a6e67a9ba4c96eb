// Stand-in for Silverlight's XAML build step: for every .xaml with an x:Class, the class's x:Name fields and an
// InitializeComponent that loads the embedded .xaml into it, as Silverlight's build generated them.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Xaml
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Elements of the default presentation namespace are looked up only in these five CLR
        /// namespaces, and the first match wins. Silverlight maps that namespace onto more, such as
        /// System.Windows.Media.Imaging and System.Windows.Controls.Primitives.
        /// </summary>
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows" };

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml"))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Select((pair, _) =>
                {
                    pair.Right.GetOptions(pair.Left).TryGetValue("build_metadata.AdditionalFiles.LogicalName", out string logicalName);
                    return (Text: pair.Left.GetText().ToString(), LogicalName: logicalName.Replace('\\', '/'));
                });
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider), (spc, pair) =>
            {
                XElement root = XElement.Parse(pair.Left.Text);
                string cls = (string)root.Attribute(X + "Class");
                if (cls == null)
                    return;
                int dot = cls.LastIndexOf('.');
                var named = root.DescendantsAndSelf().Where(e => e.Attribute(X + "Name") != null)
                    .Select(e => (Name: (string)e.Attribute(X + "Name"), Type: e == root ? cls : TypeOf(e.Name, pair.Right))).ToList();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("namespace " + cls.Substring(0, dot) + "\n{\n    partial class " + cls.Substring(dot + 1) + "\n    {");
                foreach (var n in named)
                    sb.AppendLine("        internal global::" + n.Type + " " + n.Name + ";");
                sb.AppendLine("        private bool _contentLoaded;\n\n        public void InitializeComponent()\n        {");
                sb.AppendLine("            if (_contentLoaded)\n                return;\n            _contentLoaded = true;");
                sb.AppendLine("            global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"/" + pair.Right.AssemblyName + ";component/" + pair.Left.LogicalName + "\", global::System.UriKind.Relative));");
                foreach (var n in named)
                    sb.AppendLine("            this." + n.Name + " = (global::" + n.Type + ")this.FindName(\"" + n.Name + "\");");
                sb.AppendLine("        }\n    }\n}");
                spc.AddSource(pair.Left.LogicalName.Replace('/', '_') + ".g.cs", sb.ToString());
            });
        }

        private static string TypeOf(XName name, Compilation compilation)
        {
            if (name.NamespaceName == Presentation)
                return DefaultNamespaces.Select(ns => ns + "." + name.LocalName).First(t => compilation.GetTypeByMetadataName(t) != null);
            return name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName;
        }
    }
}
