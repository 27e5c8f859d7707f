using MelvoVik.Client.Pages;

namespace MelvoVik.Client;

public class App : Application
{
    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new NavigationPage(new MainPage()));
    }
}
