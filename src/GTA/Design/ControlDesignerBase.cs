/*
 * Designer base class. On Initialize it subscribes to the designer host's LoadComplete event and
 * to the component change service's ComponentRemoved event, but only for services that are
 * available. When loading completes, the handler detaches itself and passes the host to
 * AddToToolbox. Disposal detaches the ComponentRemoved handler before the base designer is
 * disposed, whether or not disposing is true. Derived designers can override the virtual
 * properties to replace their defaults.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace GTA.Design
{
    public partial class ControlDesignerBase : ComponentDesigner
    {
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
        }

        /// <summary>
        /// Each service property calls GetService on every read and gives null when the service is
        /// not provided, so callers check for null first.
        /// </summary>
        internal IComponentChangeService ComponentChangeService => (IComponentChangeService)GetService(typeof(IComponentChangeService));

        internal IDesignerHost DesignerHost => (IDesignerHost)GetService(typeof(IDesignerHost));

        internal ISelectionService SelectionService => (ISelectionService)GetService(typeof(ISelectionService));

        internal IToolboxService ToolboxService => (IToolboxService)GetService(typeof(IToolboxService));

        internal IDesignerSerializationService DesignerSerializationService => (IDesignerSerializationService)GetService(typeof(IDesignerSerializationService));

        protected virtual bool AutoAddToolboxItem => true;

        protected virtual string FullTypeName => this.Component.GetType().FullName;

        /// <summary>
        /// For a component of type A.B, the default icon name is "A.B.bmp".
        /// </summary>
        protected virtual string ToolboxIconName => FullTypeName + ".bmp";

        protected virtual string ToolboxCategory => "Controls";

        /// <summary>
        /// The sender must be an IDesignerHost, or the cast throws. Removing the handler before
        /// AddToToolbox makes the toolbox step run once for each subscription made in Initialize.
        /// </summary>
        protected virtual void OnLoadComplete(object sender, EventArgs e)
        {
            var dh = (IDesignerHost)sender;
            dh.LoadComplete -= new EventHandler(OnLoadComplete);
            this.AddToToolbox(dh);
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }

        public ControlDesignerBase()
        {
        }

        /// <summary>
        /// The service is looked up again here. Removing a handler that was never added has no
        /// effect, so this works even when Initialize skipped the subscription.
        /// </summary>
        private void UnhookComponentChangeEvents()
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (!object.ReferenceEquals((object)componentChangeService, (object)null))
            {
                componentChangeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
            }
        }

        private void ReleaseManagedResources()
        {
            this.UnhookComponentChangeEvents();
        }

        /// <summary>
        /// base.Initialize runs first, so the designer has its component before the service lookups
        /// below.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            IComponentChangeService componentChangeService;
            IDesignerHost dh = DesignerHost;
            if (!object.ReferenceEquals((object)dh, (object)null))
            {
                dh.LoadComplete += new EventHandler(OnLoadComplete);
            }
            componentChangeService = ComponentChangeService;
            if (!object.ReferenceEquals((object)componentChangeService, (object)null))
            {
                componentChangeService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
            }
        }

        /// <summary>
        /// Both branches unhook ComponentRemoved. The try/finally makes base.Dispose run with the
        /// same flag even if unhooking throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            try
            {
                this.UnhookComponentChangeEvents();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
