/*
 * Turns a XAML path geometry string into a GraphicsPath by applying each parsed command in order
 * to one shared builder, whose current point and last command carry state between commands.
 */
namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class XamlGraphicsPathBuilder
    {
        private PointF currentPoint;
        private IXamlGeometryCommand lastCommand;
        private readonly GraphicsPath path;

        private XamlGraphicsPathBuilder()
            : base()
        {
            this.path = new();

            // Starting at the origin, a relative first command is offset from (0,0).
            this.CurrentPoint = PointF.Empty;
        }
        
        public static GraphicsPath Build(string geometry)
        {
            var xamlGeometryPathBuilder = new XamlGraphicsPathBuilder();

            foreach (IXamlGeometryCommand command in XamlGeometryParser.Parse(geometry))
            {
                command.AddToPath(xamlGeometryPathBuilder);
                // Set after AddToPath, so during that call LastCommand still holds the previous
                // command, null for the first.
                xamlGeometryPathBuilder.LastCommand = command;
            }

            return xamlGeometryPathBuilder.Path;
        }

        public PointF CurrentPoint 
        { 
            get => currentPoint; 
            set => currentPoint = value; 
        }

        public IXamlGeometryCommand LastCommand 
        { 
            get => lastCommand; 
            set => lastCommand = value; 
        }

        public GraphicsPath Path => path;
    }
}
