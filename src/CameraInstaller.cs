using UnityEngine;
using Zenject;

public class CameraInstaller : MonoInstaller
{
    [SerializeField] private RectTransform cursor;
    [SerializeField] private Camera cam;
    [SerializeField] private float sens = 1;

    public override void InstallBindings()
    {
        Container.Bind<CamController>().AsSingle();
        Container.Bind<Cursour>().AsSingle();
        // The PC's cursor, the camera that sees it and the sensitivity go to the PCController.
        Container.Bind<PCController>().AsSingle().WithArguments(cursor, cam, sens);
    }
}
