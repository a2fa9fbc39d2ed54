using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs RemotingClient.exe by its own Main, in an AppDomain of its own with its exe config, and
    /// drives its window through a FormDriver in that domain.
    /// </summary>
    public class ClientProgram : IDisposable
    {
        private readonly AppDomain domain;
        private readonly Thread uiThread;
        public readonly FormDriver Window;

        public ClientProgram()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = ServiceFixture.BinDir;
            setup.ConfigurationFile = Path.Combine(ServiceFixture.BinDir, "RemotingClient.exe.config");
            domain = AppDomain.CreateDomain("RemotingClient", null, setup);
            uiThread = new Thread(() => domain.ExecuteAssembly(Path.Combine(ServiceFixture.BinDir, "RemotingClient.exe")));
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.Start();
            Window = (FormDriver)domain.CreateInstanceAndUnwrap(typeof(FormDriver).Assembly.FullName, typeof(FormDriver).FullName);
            Window.WaitForWindow();
        }

        // Closes the dialogs that a failed test leaves open, then the window.
        public void Dispose()
        {
            while (Window.Dialog() != null)
            {
                Window.Answer(DialogResult.Cancel);
            }
            Window.Close();
            uiThread.Join();
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Reads and sets the window's fields on its UI thread. A click returns when its handler is
    /// done, or while the handler shows a modal dialog, which Dialog() and Answer() then handle.
    /// </summary>
    public class FormDriver : MarshalByRefObject
    {
        private Form window;
        private IAsyncResult click;

        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public void WaitForWindow()
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while ((Application.OpenForms.Count == 0) || !Application.OpenForms[0].Visible)
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The client's window did not open");
                }
                Thread.Sleep(100);
            }
            window = Application.OpenForms[0];
        }

        private Object OnWindow(Func<Object> action)
        {
            return window.Invoke(action);
        }

        // A field of EmailClientForm, such as "connectButton".
        private Object Field(String name)
        {
            return window.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        public Object Get(String field, String property)
        {
            return OnWindow(() =>
            {
                Object target = Field(field);
                foreach (String part in property.Split('.'))
                {
                    target = target.GetType().GetProperty(part).GetValue(target);
                }
                return target;
            });
        }

        public void Set(String field, String property, Object value)
        {
            OnWindow(() =>
            {
                Object target = Field(field);
                target.GetType().GetProperty(property).SetValue(target, value);
                return null;
            });
        }

        // Calls a method such as PerformClick, or the protected OnDoubleClick.
        public void Click(String field, String method = "PerformClick")
        {
            Object target = Field(field);
            MethodInfo call = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            click = window.BeginInvoke((Action)(() => call.Invoke(target, call.GetParameters().Length == 0 ? null : new Object[] { EventArgs.Empty })));
            Settle(null);
        }

        // Waits until the click is done, or shows a dialog other than the one answered.
        private void Settle(Form answered)
        {
            Form dialog = OpenDialog();
            while (!click.IsCompleted && ((dialog == null) || (dialog == answered)))
            {
                Thread.Sleep(50);
                dialog = OpenDialog();
            }
        }

        private Form OpenDialog()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form != window)
                {
                    return form;
                }
            }
            return null;
        }

        // The title and the texts of the open dialog, or null when none is open. A modal dialog
        // holds off the window's own calls, so it is called on its own thread.
        public String Dialog()
        {
            Form dialog = OpenDialog();
            if (dialog == null)
            {
                return null;
            }
            return (String)dialog.Invoke((Func<Object>)(() =>
            {
                List<String> texts = new List<String>();
                texts.Add(dialog.Text);
                foreach (FieldInfo field in dialog.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    if (field.FieldType == typeof(String))
                    {
                        texts.Add((String)field.GetValue(dialog));
                    }
                }
                return String.Join("\n", texts);
            }));
        }

        // Closes the open dialog: by its accept button for OK, where it has one.
        public void Answer(DialogResult result)
        {
            Form dialog = OpenDialog();
            dialog.Invoke((Func<Object>)(() =>
            {
                if ((result == DialogResult.OK) && (dialog.AcceptButton != null))
                {
                    dialog.AcceptButton.PerformClick();
                }
                else
                {
                    dialog.DialogResult = result;
                }
                return null;
            }));
            Settle(dialog);
        }

        public void Close()
        {
            window.BeginInvoke((Action)window.Close);
        }
    }
}
