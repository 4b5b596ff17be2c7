/*
 * Collects wizard pages as CarouselItem objects keyed by string Id and hands them to a
 * CarouselViewHelper, which drives the carousel on the host ContentPage. Pages are created through
 * AddPage, or through AddStandardLayout, which goes through LayoutsHelper and back into AddPage.
 * Alert messages and validation routines are then attached to a page by its Id. Init must come
 * last, because it reads CarouselItems and FinishRoutine at that moment and installs the view
 * model and the view on the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using wizard_xamarin.Helpers;
using wizard_xamarin.Models.Elements;
using wizard_xamarin.Models.Pages;
using wizard_xamarin.Standard;
using Xamarin.Forms;

namespace wizard_xamarin
{
    public class WizardController
    {
        public List<CarouselItem> CarouselItems { get; set; }
        public ContentPage MainContentPage { get; set; }
        public Action FinishRoutine { get; set; }

        public WizardController(ContentPage contentPage)
        {
            CarouselItems = new List<CarouselItem>();
            MainContentPage = contentPage;
        }

        public CarouselItem AddPage(AddPageRequest request)
        {
            // The lookup by Id makes AddPage idempotent: a second call with an existing Id returns
            // the stored item instead of creating a new one, so later elements are appended to
            // that same page.
            var temp = CarouselItems.Find(x => x.Id == request.Id);

            if (temp == null)
            {
                temp = PagesHelper.GenerateCarouselPage(request);
                CarouselItems.Add(temp);
            }

            return temp;
        }

        public List<string> GetAllPageNames()
        {
            var result = new List<string>();

            result.AddRange(CarouselItems.Select(x => x.Id));

            return result;
        }

        public CarouselItem Get(string id)
        {
            return CarouselItems.Find(x => x.Id == id);
        }

        public List<CarouselItem> GetPages()
        {
            // The result is a new list, so adding or removing entries does not change
            // CarouselItems, but the items in it are the same objects.
            var result = new List<CarouselItem>();
            result.AddRange(CarouselItems.Select(x => x));
            return result;
        }

        public void AddStandardLayout(string id, StandardLayoutRequest standardLayoutRequest)
        {
            standardLayoutRequest.Id = id;
            LayoutsHelper.BuildStandardLayout(standardLayoutRequest, this);
        }

        public void AddAlertMessage(string id, string title, string message, string cancel)
        {
            // An unknown Id is ignored silently, and a known Id replaces any alert set earlier;
            // AddValidationRoutine follows the same rule.
            var temp = CarouselItems.Find(x => x.Id == id);

            if (temp != null)
            {
                temp.AlertMessage = new AlertMessageArgs(title, message, cancel);
            }
        }

        public void AddValidationRoutine(string id, Func<bool> validationRoutine)
        {
            var temp = CarouselItems.Find(x => x.Id == id);

            if (temp != null)
            {
                temp.ValidationRoutine = validationRoutine;
            }
        }

        public void SetFinishRoutine(Action finishRoutine)
        {
            FinishRoutine = finishRoutine;
        }

        public bool Init()
        {
            var carouselvm = new CarouselViewHelper();

            MainContentPage.BindingContext = carouselvm;

            MainContentPage.Content = new WCarouselView();

            carouselvm.MainPage = MainContentPage;

            // A null FinishRoutine becomes a no-op, so the helper always receives a callable
            // action; setting FinishRoutine after Init does not reach the helper through this
            // call.
            carouselvm.SetFinishRoutine(FinishRoutine != null ? FinishRoutine : () => { });
            carouselvm.InitCarouselItems(CarouselItems);

            return true;
        }
    }
}
