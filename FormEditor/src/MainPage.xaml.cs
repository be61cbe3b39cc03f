/*
 * Embeds a Windows Forms editor in this WPF page, built from arguments that the browser host page
 * supplies through script. On load, CreateForm reads those arguments, base64-decodes the form XML
 * and the field-set and view XML, parses the last two into arrays, and passes them to
 * EditorFormFactory. FormHost then hosts the resulting form as a child control. Closing the form
 * posts a message to the browser window, application exit closes the form, and unloading closes
 * the communication object that CreateForm stored in _comInterface.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Linq;
using FormEditorControl;


namespace FormEditor
{
    public partial class MainPage
    {
        /// <summary>
        /// Assigned in CreateForm and released in MainPage_OnUnloaded; it stays null if parsing
        /// throws before it is assigned.
        /// </summary>
        private ControlCallBackClass _comInterface;

        public MainPage()
        {
            InitializeComponent();
        }

        private void MainPage_OnLoaded(object sender, RoutedEventArgs e)
        {
            var form = CreateForm();
            // A Form must not be top-level to be parented inside another control such as the
            // WindowsFormsHost.
            form.TopLevel = false;
            form.WindowState = FormWindowState.Normal;
            form.FormBorderStyle = FormBorderStyle.None;
            form.FormClosed += CloseBrowserWindow;
            // Closing the form on exit raises FormClosed, so CloseBrowserWindow also runs on
            // shutdown.
            System.Windows.Application.Current.Exit += (s, ea) => form.Close();
            FormHost.Child = form;
        }

        private void CloseBrowserWindow(object sender, FormClosedEventArgs e)
        {
            var wndHelper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            // The handle is zero when the main window has no native window yet, and then nothing
            // is posted.
            if (wndHelper.Handle != IntPtr.Zero)
            {
                var handle = NativeMethods.GetAncestor(wndHelper.Handle, 2);
                // PostMessage queues the message to the ancestor window and returns without
                // waiting for it to be handled.
                NativeMethods.PostMessage(handle, 0x10, IntPtr.Zero, IntPtr.Zero);
            }
        }

        private Form CreateForm()
        {
            // initArgs is dynamic, so a missing member or a wrong type fails only at run time,
            // when these casts execute.
            var initArgs = BrowserInteropHelper.HostScript.parent.fe.initArgs;
            var language = (string) initArgs.language;
            var isReadOnly = (bool) initArgs.@readonly;
            var isForm = (bool) initArgs.isQForm;
            var formInfo = new FormInfo((uint) initArgs.formInfo.id, Convert.FromBase64String((string) initArgs.formInfo.xml),
                (string) initArgs.formInfo.name, (string) initArgs.formInfo.revision);

            // Both arrays are parsed before the communication interface is created, so malformed
            // XML here leaves _comInterface null.
            var fieldSets = ParseFieldSets(Convert.FromBase64String(initArgs.fieldSets));
            var views = ParseViews(Convert.FromBase64String(initArgs.views));
            _comInterface = CreateCommunicationInterface();
            EditorFormFactory factory = new EditorFormFactory();
            var form = factory.CreateForm(_comInterface, formInfo, language, isReadOnly, isForm, fieldSets, views);
            // The cast throws if the factory returns something that is not a Form.
            return (Form) form;
        }
        /// <summary>
        /// Every element lookup in the parsers is qualified with this namespace, so unqualified
        /// elements are not matched.
        /// </summary>
        private static readonly System.Xml.Linq.XNamespace RepositoryNamespace = System.Xml.Linq.XNamespace.Get("http://www.dorvivio-itp.com/repository");
        
        private static View[] ParseViews(byte[] xml)
        {
            using (var stream = new MemoryStream(xml, false))
            {
                // With DTDs prohibited, input that contains a DTD makes Load throw instead of
                // being processed.
                var doc = XDocument.Load(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                var ns = RepositoryNamespace;
                // Each ViewWithTextblocks child of the root becomes a View. A missing child
                // element makes Element return null, and .Value then throws. Id text must be a
                // valid UInt32, so "42" gives 42, while "-1" makes XmlConvert throw. ToArray
                // forces all parsing to happen here.
                var r =  doc.Root.Elements(ns + "ViewWithTextblocks").Select(x => new View
                {
                    Id = XmlConvert.ToUInt32(x.Element(ns + "Id").Value),
                    Name = x.Element(ns + "Name").Value,
                    Description = x.Element(ns + "Description").Value,
                    Project = x.Element(ns + "ProjectName").Value,
                    Path = x.Element(ns + "Path").Value,
                    TextBlocks = x.Element(ns + "Textblocks").Elements(ns + "Textblock").Select(t => new TextBlock
                    {
                        Id = XmlConvert.ToUInt32(t.Element(ns + "Id").Value),
                        Name = t.Element(ns + "Name").Value,
                        Description = t.Element(ns + "Description").Value,
                        Project = t.Element(ns + "ProjectName").Value
                    }).ToArray()
                }).ToArray();
                return r;
            }
        }

        private static FieldSet[] ParseFieldSets(byte[] xml)
        {
            using (var stream = new MemoryStream(xml, false))
            {
                var doc = XDocument.Load(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                var ns = RepositoryNamespace;
                // Each AvailableFieldset becomes a FieldSet, built the same way as views, and an
                // empty Fields element yields an empty Fields array.
                return doc.Root.Elements(ns + "AvailableFieldset").Select(x => new FieldSet
                {
                    Id = XmlConvert.ToUInt32(x.Element(ns + "Id").Value),
                    Name = x.Element(ns + "Name").Value,
                    Description = x.Element(ns + "Description").Value,
                    Project = x.Element(ns + "ProjectName").Value,
                    Fields = x.Element(ns + "Fields").Elements(ns + "Field").Select(f => new Field
                    {
                        Id = XmlConvert.ToUInt32(f.Element(ns + "Id").Value),
                        Name = f.Element(ns + "Name").Value,
                        Description = f.Element(ns + "Description").Value
                    }).ToArray()
                }).ToArray();
            }
        }

        private static ControlCallBackClass CreateCommunicationInterface()
        {
            // This is the same host parent object that CreateForm reads initArgs from.
            dynamic host = BrowserInteropHelper.HostScript.parent;
            HostPageCommunication comInterface = new HostPageCommunication(host);
            return comInterface;
        }

        private void MainPage_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The check covers an unload with no successful load.
            if (_comInterface != null)
            {
                _comInterface.Close();
            }
        }
    }
}
