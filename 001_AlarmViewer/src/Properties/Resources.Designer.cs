namespace NortaZo.TC.AlarmViewer.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGenerated, global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager manager = new global::System.Resources.ResourceManager("NortaZo.TC.AlarmViewer.Properties.Resources", typeof(NortaZo.TC.AlarmViewer.Properties.Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap ack_d
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ack_d", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap ack_err
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ack_err", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap ack_k
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ack_k", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap ack_no
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ack_no", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap ack_pr
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ack_pr", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap acking
        {
            get
            {
                object obj2 = ResourceManager.GetObject("acking", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap Critical2
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Critical2", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap Criticalgif
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Criticalgif", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap Information2
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Information2", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap OK2
        {
            get
            {
                object obj2 = ResourceManager.GetObject("OK2", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }

        internal static global::System.Drawing.Bitmap warning
        {
            get
            {
                object obj2 = ResourceManager.GetObject("warning", resourceCulture);
                return (global::System.Drawing.Bitmap) obj2;
            }
        }
    }
}
