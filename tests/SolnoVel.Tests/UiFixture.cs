using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GOING;
using SolnoVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolnoVel.Tests
{
    /// <summary>
    /// Points HOME and XDG_CONFIG_HOME at a new temporary folder before anything reads config.xml,
    /// log.txt or the Mono registry, and initialises the kernel as the engine does.
    /// </summary>
    public class UiFixture
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "SolnoVel.Tests." + Guid.NewGuid().ToString("N"));

        public UiFixture()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            // Mono reads HOME once at start-up and keeps the user registry under it, so the
            // registry's folder is pointed at the new HOME directly.
            Type keyHandler = typeof(Microsoft.Win32.RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
            if (keyHandler != null)
                keyHandler.GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic)
                    .SetValue(null, Path.Combine(Home, ".mono", "registry"));
            GoingKernel.Instance.Init(AppDomain.CurrentDomain.BaseDirectory, UserDataDir, null);
        }

        public static string UserDataDir
        {
            get { return Path.Combine(Home, ".config", "Going32"); }
        }
    }

    [CollectionDefinition("UI")]
    public class UiCollection : ICollectionFixture<UiFixture>
    {
    }

    /// <summary>
    /// The engine's side, as far as the tests need it: it records every command and answers the
    /// ones that change state the way the engine does.
    /// </summary>
    public class EngineDouble : GOImeClientClrWrapper
    {
        public List<string> Messages = new List<string>();
        public List<InputMethodInfo> InputMethods;
        private bool m_isChinese = true;
        private bool m_isFullwidth = false;

        public EngineDouble(params InputMethodInfo[] inputMethods)
        {
            InputMethods = new List<InputMethodInfo>(inputMethods);
            GoingKernel.Instance.FireInputMethodsChangedEvent(InputMethods);
        }

        public void textToSpeech(string text) { }
        public void switchOutputFilterTo(G9OutputFilterId outputFilter) { }
        public void switchNextOutputFilter() { }

        public RegisterInfo getRegisterInfo()
        {
            return new RegisterInfo { buildDate = "", output = "未註冊" };
        }

        public bool switchInputMethodByIdentifier(string targetInputMethod)
        {
            Messages.Add("switch " + targetInputMethod);
            GoingKernel.Instance.FireActiveModuleChangedEvent(InputMethods.FindIndex(info => info.Identifier == targetInputMethod));
            return true;
        }

        public void ServerCommandByG9Message(G9Message message, int param1, int param2)
        {
            Messages.Add(message + " " + param1 + " " + param2);
            if (message == G9Message.G9ChineseOrEnglishModeByMouse)
                GoingKernel.Instance.FireZhEnStateChangedEvent(m_isChinese = !m_isChinese);
            else if (message == G9Message.G9ChangeHalforWidthModeByMouse)
                GoingKernel.Instance.FireHalfOrFullwidthStateChangedEvent(m_isFullwidth = !m_isFullwidth);
            else if (message == G9Message.G9ReloadConfig)
                GoingKernel.Instance.FireKernelReloadedEvent();
        }
    }

    public static class Ui
    {
        public static InputMethodInfo Chasew()
        {
            return new InputMethodInfo("OVIMTobacco-chasew") { DisplayName = "追音", EnableShortCodeIcon = true };
        }

        public static InputMethodInfo English()
        {
            return new InputMethodInfo("OVIMSearchTyping") { DisplayName = "英打" };
        }

        public static InputMethodInfo Bpmf()
        {
            return new InputMethodInfo("OVIMTobacco-bpmf_punctuation") { DisplayName = "注音" };
        }

        /// <summary>
        /// The status bar as the engine starts it.
        /// </summary>
        public static IMEStatusForm StartStatusForm(EngineDouble engine)
        {
            IMEStatusForm form = new IMEStatusForm();
            form.SetGOImeClientClrWrapper(engine);
            form.Initialize();
            GoingKernel.Instance.FireKernelInitializedEvent();
            GoingKernel.Instance.FireActiveModuleChangedEvent(0);
            form.RequestSetLocation(0, 0);
            form.Show();
            return form;
        }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Raises a control's mouse event the way a click does.
        /// </summary>
        public static void Mouse(Control control, string onEvent, int x = 1, int y = 1, MouseButtons button = MouseButtons.Left)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Runs the action inside the modal loop of the menu or dialog that the next call opens; the
        /// action must close it.
        /// </summary>
        public static void WhileModal(Control owner, Action action)
        {
            owner.BeginInvoke((MethodInvoker)(() => action()));
        }

        /// <summary>
        /// The program keeps one table for its whole life, so the table never leaves the kernel's
        /// dump event; a test that made one disposes it on its own thread and takes it out.
        /// </summary>
        public static void DisposeTable(IMECandidateFormAdapter adapter)
        {
            IMETableForm2D table = adapter.TwoDForm;
            FieldInfo field = typeof(GoingKernel).GetField("DumpTestingDataEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            Delegate handlers = (Delegate)field.GetValue(GoingKernel.Instance);
            foreach (Delegate handler in handlers.GetInvocationList())
                if (handler.Target == table)
                    handlers = Delegate.Remove(handlers, handler);
            field.SetValue(GoingKernel.Instance, handlers);
            table.Dispose();
        }

        /// <summary>
        /// A shown context menu ends when its window hides (Mono keeps that window in Menu.Wnd).
        /// </summary>
        public static void CloseMenu(Menu menu)
        {
            Control window = (Control)typeof(Menu).GetField("Wnd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
            if (window != null)
                window.Hide();
        }
    }
}
