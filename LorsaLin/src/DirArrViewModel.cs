/*
 * Holds no data or behavior; its only member is an empty constructor.
 */
using Microsoft.AppCenter.Crashes;
using DalraRel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class DirArrViewModel
    {

        public DirArrViewModel()
        {
        }
    }

}
