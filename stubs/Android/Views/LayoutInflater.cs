// Stands in for Android.Views.LayoutInflater (Mono.Android): builds views from the app's layout XML.
// A layout id is looked up in the app's Resource.Layout class; its XML is the embedded resource (or the
// file under Resources/layout beside the program) named after it; android:id values go through Resource.Id.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace _android = "http://schemas.android.com/apk/res/android";

        private readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            var (resourceClass, name) = FindResource("Layout", resource);
            var xml = resourceClass == null ? null : Load(resourceClass.Assembly, name);
            if (xml?.Root == null)
            {
                // Android throws Resources.NotFoundException for a missing layout; this stub
                // throws InvalidOperationException instead.
                throw new InvalidOperationException($"Layout resource 0x{resource:x} was not found.");
            }
            var view = Build(xml.Root, resourceClass);
            if (root != null)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Build(XElement element, Type resourceClass)
        {
            // Only these five tags map to widgets; any other tag, custom views included, becomes a
            // bare ViewGroup or View, where Android instantiates the named class or throws
            // InflateException.
            View view = element.Name.LocalName switch
            {
                "TextView" => new TextView(_context),
                "Button" => new Button(_context),
                "EditText" => new EditText(_context),
                "ImageView" => new ImageView(_context),
                "LinearLayout" => new LinearLayout(_context),
                _ => element.HasElements || element.Name.LocalName.EndsWith("Layout", StringComparison.Ordinal) ? new ViewGroup(_context) : new View(_context),
            };
            string id = (string)element.Attribute(_android + "id");
            if (id != null)
            {
                var field = resourceClass.DeclaringType?.GetNestedType("Id")?.GetField(id.Substring(id.IndexOf('/') + 1));
                view.Id = field == null ? 0 : (int)field.GetValue(null);
            }
            if (view is TextView text)
            {
                // Only android:id, text and visibility are read. A reference such as @string/name
                // stays literal text, where Android resolves it. Layout_width, layout_height,
                // padding and the rest are ignored, so each child gets AddView's WrapContent
                // parameters.
                text.Text = (string)element.Attribute(_android + "text");
            }
            view.Visibility = (string)element.Attribute(_android + "visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible,
            };
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Build(child, resourceClass));
                }
            }
            return view;
        }

        /// <summary>The app's Resource.{kind} class holding id, and the name of the field with that id.</summary>
        private static (Type, string) FindResource(string kind, int id)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types.Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource"))
                {
                    var field = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                        .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
                    if (field != null)
                    {
                        return (type, field.Name);
                    }
                }
            }
            return (null, null);
        }

        private static XDocument Load(Assembly assembly, string name)
        {
            string suffix = $"layout.{name}.xml";
            string embedded = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            if (embedded != null)
            {
                using var stream = assembly.GetManifestResourceStream(embedded);
                return XDocument.Load(stream);
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "layout");
            string file = Directory.Exists(folder)
                ? Directory.EnumerateFiles(folder, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                : null;
            return file == null ? null : XDocument.Load(file);
        }
    }
}
