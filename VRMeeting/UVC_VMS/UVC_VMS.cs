// Namespace of an outside plugin the web code imports without using any of its types.
namespace UVC_VMS
{
}
