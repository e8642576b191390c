/*
 * Platform action sheet that AppLogic.DisplayActionSheet uses outside iOS; it returns the chosen
 * text.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TheBalancer.Interfaces
{
    public interface IActionSheet
    {
        Task<string> UseActionSheet(string title, Page p, string cancel, params string[] buttons);
    }
}
