// Stand-in for the typing engine (a Windows IME) that loads this UI layer. It does the engine's part
// and no more: Init, the input methods, the status bar and candidate windows, the answers to the
// windows' commands, and typed commands on standard input in place of a user's typing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CSharpShareCode;
using GOING;
using OVPreferences;
using SolnoVel;

namespace ImeEngine
{
    public class Engine : GOImeClientClrWrapper
    {
        private const string USAGE =
            "commands:\n" +
            "  show1d X Y COMPHEIGHT CANDIDATES   a 1-D page, old format (1.a 2.b (1/2)) or XML\n" +
            "  index N                            highlight candidate N of the 1-D page\n" +
            "  show2d X Y COMPHEIGHT XML          a 2-D table (categories of 8 terms)\n" +
            "  idiom X Y COMPHEIGHT KEYWORD       the idiom table for a keyword\n" +
            "  hide                               hide the candidate windows\n" +
            "  switch IDENTIFIER                  switch input method\n" +
            "  register USER BUILDDATE SN DISKSN EXPIRY   registration for the about dialog\n" +
            "  activate                           a context is activated\n" +
            "  dump                               print the testing data\n" +
            "  quit";

        private GoingKernel m_kernel;
        private List<InputMethodInfo> m_inputMethods;
        private IMECandidateFormAdapter m_adapter;
        private bool m_isChinese = true;
        private bool m_isFullwidth = false;

        public Engine(GoingKernel kernel, List<InputMethodInfo> inputMethods)
        {
            m_kernel = kernel;
            m_inputMethods = inputMethods;
        }

        public IMECandidateFormAdapter Adapter
        {
            set { m_adapter = value; }
        }

        #region GOImeClientClrWrapper
        public void textToSpeech(string text)
        {
            Console.WriteLine("engine: textToSpeech " + text);
        }

        public bool switchInputMethodByIdentifier(string targetInputMethod)
        {
            Console.WriteLine("engine: switchInputMethodByIdentifier " + targetInputMethod);
            int index = m_inputMethods.FindIndex(info => info.Identifier == targetInputMethod);
            if (index < 0)
                return false;
            m_kernel.FireActiveModuleChangedEvent(index);
            return true;
        }

        public void switchOutputFilterTo(G9OutputFilterId outputFilter)
        {
            Console.WriteLine("engine: switchOutputFilterTo " + outputFilter);
            m_kernel.FireOutputFilterChangedEvent(outputFilter);
        }

        public void switchNextOutputFilter()
        {
            Console.WriteLine("engine: switchNextOutputFilter");
        }

        /// <summary>
        /// This stand-in holds no registration.
        /// </summary>
        public RegisterInfo getRegisterInfo()
        {
            Console.WriteLine("engine: getRegisterInfo");
            RegisterInfo info = new RegisterInfo();
            info.userName = info.buildDate = info.productSN = info.diskSerialNumber = info.expiredDate = "";
            info.isModifyDate = info.isTrialPeriod = "0";
            info.output = "未註冊";
            return info;
        }

        public void ServerCommandByG9Message(G9Message message, int param1, int param2)
        {
            Console.WriteLine("engine: " + message + " " + param1 + " " + param2);
            switch (message)
            {
                case G9Message.G9ChineseOrEnglishModeByMouse:
                    m_isChinese = !m_isChinese;
                    m_kernel.FireZhEnStateChangedEvent(m_isChinese);
                    break;
                case G9Message.G9ChangeHalforWidthModeByMouse:
                    m_isFullwidth = !m_isFullwidth;
                    m_kernel.FireHalfOrFullwidthStateChangedEvent(m_isFullwidth);
                    break;
                case G9Message.G9ReloadConfig:
                    m_kernel.FireKernelReloadedEvent();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Runs one typed command; a bad one prints what is expected and changes nothing.
        /// </summary>
        public void Execute(string line)
        {
            string[] parts = line.Trim().Split(new char[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
            string command = parts.Length > 0 ? parts[0] : "";
            int x = 0, y = 0, height = 0, index;
            bool hasPoint = parts.Length == 5 && int.TryParse(parts[1], out x) && int.TryParse(parts[2], out y)
                && int.TryParse(parts[3], out height);

            if (command == "show1d" && hasPoint)
            {
                m_adapter.SetCandiFormStyle(0);
                m_adapter.SetLocation(x, y, height);
                m_adapter.SetCandidates(parts[4]);
                m_adapter.Show();
            }
            else if (command == "index" && parts.Length == 2 && int.TryParse(parts[1], out index))
            {
                m_adapter.SetCurrentCandiIndex(index);
            }
            else if (command == "show2d" && hasPoint)
            {
                Show2D(x, y, height, parts[4]);
            }
            else if (command == "idiom" && hasPoint)
            {
                List<List<string>> rows = m_kernel.GetIdiom2DCandidateData(parts[4]);
                if (rows.Count == 0)
                {
                    Console.WriteLine("engine: no idiom holds " + parts[4]);
                    return;
                }
                StringBuilder xml = new StringBuilder("<Candidates><Source>Idiom</Source><Title>成語</Title><PageNumber>1</PageNumber>" +
                    "<PageCount>1</PageCount><CurrentCategoryIndex>0</CurrentCategoryIndex><Keys>12345678</Keys>");
                foreach (List<string> row in rows)
                {
                    xml.Append("<Category name=\"" + parts[4] + "\">");
                    for (int i = 0; i < 8; i++)
                        xml.Append("<Term>" + (i < row.Count ? row[i] : "") + "</Term>");
                    xml.Append("</Category>");
                }
                Show2D(x, y, height, xml.Append("</Candidates>").ToString());
            }
            else if (command == "hide" && parts.Length == 1)
            {
                m_adapter.Hide();
                m_adapter.HideSymbol();
            }
            else if (command == "switch" && parts.Length == 2)
            {
                if (!switchInputMethodByIdentifier(parts[1]))
                    Console.WriteLine("engine: no input method " + parts[1]);
            }
            else if (command == "register" && line.Trim().Split(' ').Length == 6)
            {
                string[] fields = line.Trim().Split(' ');
                m_kernel.SetRegistration(fields[1], fields[2], fields[3], fields[4], fields[5], "0");
            }
            else if (command == "activate" && parts.Length == 1)
            {
                m_kernel.FireContextActivatedEvent();
            }
            else if (command == "dump" && parts.Length == 1)
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                m_kernel.FireDumpTestingDataEvent(keyValues);
                foreach (KeyValuePair<string, string> item in keyValues)
                    Console.WriteLine(item.Key + " = " + item.Value);
            }
            else if (command == "quit" && parts.Length == 1)
            {
                Application.Exit();
            }
            else
            {
                Console.WriteLine(USAGE);
            }
        }

        private void Show2D(int x, int y, int height, string xml)
        {
            m_adapter.Hide();
            m_adapter.SetCandiFormStyle(1);
            m_adapter.SetCandidates(xml);
            if (m_adapter.TwoDForm != null)
                m_adapter.TwoDForm.RequestSetLocation(x, y, new OtherArgs(false, height));
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            GoingKernel kernel = GoingKernel.Instance;
            string userDataDir = Go9Folder.GetAppDataGoing32Dir();
            kernel.Init(AppDomain.CurrentDomain.BaseDirectory, userDataDir,
                ConfigHandler.ReadSections(Path.Combine(userDataDir, "config.xml")));

            List<InputMethodInfo> inputMethods = new List<InputMethodInfo>();
            inputMethods.Add(new InputMethodInfo("OVIMTobacco-chasew") { DisplayName = "追音", EnableShortCodeIcon = true });
            inputMethods.Add(new InputMethodInfo("OVIMTobacco-bpmf_punctuation") { DisplayName = "注音" });
            inputMethods.Add(new InputMethodInfo("OVIMTobacco-cj") { DisplayName = "倉頡" });
            inputMethods.Add(new InputMethodInfo("OVIMSearchTyping") { DisplayName = "英打" });
            kernel.FireInputMethodsChangedEvent(inputMethods);

            Engine engine = new Engine(kernel, inputMethods);
            IMEStatusForm statusForm = new IMEStatusForm();
            statusForm.SetGOImeClientClrWrapper(engine);
            statusForm.Initialize();
            engine.Adapter = new IMECandidateFormAdapter();

            // The bar is laid out on the active-module change, so its first place is worked out
            // from its laid-out size.
            kernel.FireKernelInitializedEvent();
            kernel.FireActiveModuleChangedEvent(Math.Max(0, inputMethods.FindIndex(info => info.Identifier == kernel.SuggestedInputMethodId)));
            statusForm.RequestSetLocation(0, 0);
            statusForm.Show();

            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string command = line;
                    statusForm.Invoke((MethodInvoker)(() => engine.Execute(command)));
                }
            });
            reader.IsBackground = true;
            reader.Start();
            Console.WriteLine("engine: ready; type a command, or anything else for the list");
            Application.Run();
        }
    }
}
