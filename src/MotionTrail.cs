/*
 * Leaves a trail of fading copies behind a moving UI element. While the element is enabled, a
 * coroutine samples its world position every sampleInterval. When the element has moved past
 * movementThreshold since the last copy, a copy is placed there under the element's parent. Copies
 * come from a pool of TrailGhost objects; each instantiates its GameObject once, fades it on a
 * coroutine run by the owner, then returns itself through RecycleGhost. The active list is capped
 * at trailLength by recycling the oldest copy first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object-pooled motion trail for RectTransform. Spawns semi-transparent clones as the object moves.
/// Works with UI and Canvas parents.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MotionTrail : MonoBehaviour
{
    /// <summary>
    /// trailLength caps the active copies and also sets each copy's fade time: 8 × 0.02 s gives
    /// 0.16 s.
    /// </summary>
    [Header("Trail Settings")]
    [Tooltip("Количество одновременных следовых копий")]
    public int trailLength = 8;
    [Tooltip("Интервал взятия позиции (сек)")]
    public float sampleInterval = 0.02f;
    [Tooltip("Начальная прозрачность первой копии (0-1)")]
    public float baseAlpha = 0.3f;
    [Tooltip("Множитель масштаба для каждой следующей копии в очереди")]
    public float scaleFactor = 0.9f;
    public bool enableScaleFading = true;
    public bool enableRotationFading = false;
    [Tooltip("Время бездействия перед автоматической остановкой следа")]
    public float autoStopDelay = 0.5f;
    [Tooltip("Минимальное смещение (м/px) для регистрации движения")]
    public float movementThreshold = 0.01f;

    [Tooltip("Префаб копии. Если null, используется сам элемент")]
    public Transform ghostPrefab;

    private readonly Stack<TrailGhost> _pool = new Stack<TrailGhost>();
    /// <summary>
    /// Kept in spawn order, so index 0 is the oldest copy still active.
    /// </summary>
    private readonly List<TrailGhost> _activeGhosts = new List<TrailGhost>();

    private RectTransform _rectTransform;
    private Canvas _canvas;
    private float _lastSampleTime;
    private Vector3 _lastPosition;
    private float _idleTimer;
    private bool _isTrailActive;
    private Coroutine _trackingRoutine;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _canvas = GetComponentInParent<Canvas>();
    }

    private void OnEnable() => StartTrail();
    /// <summary>
    /// Copies are hidden and pooled at once here rather than left to fade.
    /// </summary>
    private void OnDisable()
    {
        StopTrail();
        RecycleAllGhosts();
    }

    /// <summary>
    /// Ghosts live under the parent, so they go with the element rather than stay behind.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var ghost in _pool)
            ghost.Destroy();
    }
    
    private void OnRectTransformDimensionsChange()
    {
    }

    /// <summary>
    /// Запускает генерацию следового эффекта.
    /// </summary>
    public void StartTrail()
    {
        // Prevents a second tracking coroutine when StartTrail is called while a trail is already
        // running.
        if (_isTrailActive) return;
        _isTrailActive = true;
        _lastSampleTime = Time.time;
        // Sampling starts from the current position, so movement before the start spawns nothing.
        _lastPosition = _rectTransform.position;
        _idleTimer = 0f;
        _trackingRoutine = StartCoroutine(TrackMovement());
    }

    /// <summary>
    /// Мгновенно останавливает спавн новых копий. Уже существующие плавно исчезнут.
    /// </summary>
    public void StopTrail()
    {
        _isTrailActive = false;
        if (_trackingRoutine != null) StopCoroutine(_trackingRoutine);
        _trackingRoutine = null;
    }

    private IEnumerator TrackMovement()
    {
        while (_isTrailActive)
        {
            yield return new WaitForSeconds(sampleInterval);
            if (!_isTrailActive) yield break;

            // _lastPosition changes only when a copy spawns, so slow motion adds up across samples
            // until it passes the threshold.
            if (Vector3.Distance(_rectTransform.position, _lastPosition) > movementThreshold)
            {
                _idleTimer = 0f;
                SpawnGhost(_rectTransform.position);
                _lastPosition = _rectTransform.position;
            }
        }
    }

    private void SpawnGhost(Vector3 worldPos)
    {
        var ghost = _pool.Count > 0 ? _pool.Pop() : new TrailGhost(this);
       
        Transform sourcePrefab = ghostPrefab != null ? ghostPrefab : transform;
        RectTransform targetParent = transform.parent as RectTransform;
        // With no RectTransform parent, the copy is parented to null and the world position is
        // used as it is.
        Vector3 localPos = targetParent != null ? targetParent.InverseTransformPoint(worldPos) : worldPos;

        // The index is the count before adding. Example: with three copies active and scaleFactor
        // 0.9, the scale is 0.9^3 ≈ 0.73 and the tilt is 15 degrees.
        int index = _activeGhosts.Count;
        float startScale = enableScaleFading ? Mathf.Pow(scaleFactor, index) : 1f;
        float startRot = enableRotationFading ? index * 5f : 0f;

        ghost.Activate(sourcePrefab, targetParent, localPos, baseAlpha, startScale, startRot);
        _activeGhosts.Add(ghost);

        // Поддерживаем лимит длины следа
        while (_activeGhosts.Count > trailLength)
        {
            // The oldest copy is hidden and pooled at once, without finishing its fade.
            var oldest = _activeGhosts[0];
            oldest.Deactivate();
            _pool.Push(oldest);
            _activeGhosts.RemoveAt(0);
        }
    }

    /// <summary>
    /// A ghost that has faded leaves the trail, so it no longer counts toward its length.
    /// </summary>
    internal void RecycleGhost(TrailGhost ghost)
    {
        ghost.Deactivate();
        _activeGhosts.Remove(ghost);
        _pool.Push(ghost);
    }

    private void RecycleAllGhosts()
    {
        // Each copy goes back to the pool; the list is cleared once after the loop so the indices
        // stay valid.
        for (int i = 0; i < _activeGhosts.Count; i++)
        {
            _activeGhosts[i].Deactivate();
            _pool.Push(_activeGhosts[i]);
        }
        _activeGhosts.Clear();
    }
}

/// <summary>
/// Внутренний объект копии. Управляет жизненным циклом, затуханием и пулингом.
/// </summary>
class TrailGhost
{
    private MotionTrail _owner;
    private GameObject _instance;
    private Transform _transform;
    private CanvasGroup _canvasGroup;

    private float _startAlpha;
    private float _targetAlpha;
    private Vector3 _startScale;
    private Quaternion _startRotation;
    private float _duration;
    private float _elapsed;
    private bool _isAlive;
    private Coroutine _fadeRoutine;

    public TrailGhost(MotionTrail owner)
    {
        _owner = owner;
        _isAlive = false; // Сначала не активна, реальный GameObject создастся при Activate
    }

    public void Activate(Transform prefab, RectTransform parent, Vector3 localPos, float startAlpha, float startScale, float startRotationDeg)
    {
        // A pooled ghost keeps its instance, so only its first Activate clones the source.
        if (_instance == null)
        {
            // Создаем объект только при первом использовании из пула
            _instance = UnityEngine.Object.Instantiate(prefab.gameObject);
            // A clone of the element itself would carry this trail and leave ghosts of its own.
            if (_instance.TryGetComponent(out MotionTrail trail))
                UnityEngine.Object.Destroy(trail);
        }
        _isAlive = true;

        _instance.SetActive(true);
        _transform = _instance.transform;
        // Assigning parent keeps the world position, and the localPosition set below then
        // overwrites it.
        _transform.parent = parent;
        // After the parent is set, so new and reused ghosts both draw behind the element.
        _transform.SetAsFirstSibling();
        _transform.localPosition = localPos;
        _transform.localScale = (prefab.localScale) * startScale;
        _transform.localRotation = Quaternion.Euler(0, 0, startRotationDeg);

        // Проверяем наличие CanvasGroup. Если нет - ищем первый Graphic и добавляем CanvasGroup к нему
        _canvasGroup = _transform.GetComponentInChildren<CanvasGroup>(true);
        if (_canvasGroup == null)
        {
            var graphic = _transform.GetComponentInChildren<UnityEngine.UI.Graphic>(true);
            // On reuse, the search above finds the CanvasGroup added here, so it is added at most
            // once per instance.
            GameObject targetObj = graphic != null ? graphic.gameObject : _instance;
            _canvasGroup = targetObj.AddComponent<CanvasGroup>();
        }

        _startAlpha = startAlpha;
        _targetAlpha = 0f;
        _canvasGroup.alpha = _startAlpha;
        // Copies let clicks pass through to whatever lies under them.
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;

        // Read after startScale is applied, so the fade shrinks the copy from its already reduced
        // size.
        _startScale = _transform.localScale;
        _startRotation = _transform.localRotation;
        _duration = _owner.trailLength * _owner.sampleInterval;
        _elapsed = 0f;

        _fadeRoutine = _owner.StartCoroutine(FadeRoutine());
    }

    private IEnumerator FadeRoutine()
    {
        while (_isAlive && _elapsed < _duration)
        {
            yield return null;
            // Example: with a duration of 0.16 s and 0.08 s elapsed, t is 0.5, so the alpha is
            // 0.15 from a baseAlpha of 0.3.
            _elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(_elapsed / _duration);

            _canvasGroup.alpha = Mathf.Lerp(_startAlpha, _targetAlpha, t);

            if (_owner.enableScaleFading)
            {
                // Only x of the start scale is used, so the copy becomes uniform; a start of 0.73
                // gives about 0.37 at t 0.5.
                float s = Mathf.Lerp(_startScale.x, 0.01f, t);
                _transform.localScale = Vector3.one * s;
            }

            if (_owner.enableRotationFading)
            {
                _transform.localRotation = Quaternion.Slerp(_startRotation, Quaternion.identity, t);
            }
        }
        // Reached when the fade ends; the ghost leaves the active list and returns to the pool.
        _owner.RecycleGhost(this);
    }

    public void Destroy()
    {
        if (_instance != null) UnityEngine.Object.Destroy(_instance);
    }

    public void Deactivate()
    {
        // Cleared first, so a fade loop that is still running treats the ghost as gone.
        _isAlive = false;
        if (_fadeRoutine != null) _owner.StopCoroutine(_fadeRoutine);
        _fadeRoutine = null;

        if (_instance != null)
        {
            _instance.SetActive(false);
            // Сбрасываем состояние для переиспользования из пула
            _canvasGroup.alpha = 1f;
            _transform.localScale = Vector3.one;
            _transform.localRotation = Quaternion.identity;
        }
    }
}
