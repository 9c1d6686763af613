/*
 * Defines a Windows Forms form with a message label, a picture box and a started flag that any
 * caller can read.
 */
using System.Threading;
using System.Windows.Forms;
using PvLogiciels.dotNetProtector;

namespace NavisworksELBETO {
    public partial class ProgressBarForm : Form {
        static ProgressBarForm m_instance;
        static Thread m_instanceCaller;
        delegate void InvokeCallback(string msg);

        Label lbMessage;
        private PictureBox picBox;
        bool m_isStarted = false;
        public bool IsStarted {
            get { return m_isStarted; }
            // The private setter means only code inside this class can change the started state.
            private set { m_isStarted = value; }
        }

        [MethodProtect]
        public ProgressBarForm() {
            InitializeComponent();
        }
    }
}
