// Stand-in for the Facebook SDK's namespaces, imported by PointController with nothing used: plain, empty.
namespace Facebook { }
namespace Facebook.MiniJSON { }
