/*
 * Animates a value of type T between _valueA and _valueB over _duration, shaping progress with an
 * AnimationCurve. Each step goes to _current and, when the target path string has parsed, to a
 * reflected field or property chain or to a material shader property. Awake parses the path once.
 * Every Move overload sets the direction and movement type, then Move() stops any running move and
 * starts MovementCoroutine, which runs legs back to back as the type demands. Subclasses provide
 * the interpolation in Evaluate and the shader write in ShaderPropertyApply.
 */
using System.Reflection;
using UnityEngine;

public abstract class ValueMovement<T> : MonoBehaviour
{
    #region Editor Fields
    public T _valueA;
    public T _valueB;
    public T _current;
    public AnimationCurve _movementCurve;
    public float _duration;
    public float _delayBetweenMoves;
    public ValueMovementType _type;
    public bool _activeOnEnable;
    #endregion Editor Fields

    #region Private/Protected
    /// <summary>
    /// Direction of the current or next leg: true heads toward _valueB.
    /// </summary>
    protected bool m_forward;
    /// <summary>
    /// _current at the start of a leg; Evaluate interpolates from it, so a move begun midway starts
    /// where the value is.
    /// </summary>
    protected T m_origin;
    /// <summary>
    /// True from the start of a move until its coroutine finishes or Stop runs; Stop only halts,
    /// and flips a REVERSIBLE move, while it is set.
    /// </summary>
    bool m_activated;
    /// <summary>
    /// Progress between the ends, 0 at _valueA and 1 at _valueB, kept across stops so a restart
    /// knows how much of the way is left.
    /// </summary>
    float m_ratio;
    Coroutine m_currentMove;

    #region TargetPropertying
    /// <summary>
    /// Set only when the whole path parsed; SetParsedValue writes nothing otherwise.
    /// </summary>
    bool m_parsedTargetProperty;
    protected Renderer m_parsedRenderer;
    protected string m_parsedShaderProperty;
    /// <summary>
    /// Head of the reflection chain for component targets; it stays null for shader targets, which
    /// is how later code tells the two apart.
    /// </summary>
    ParsedFieldChain m_parsedValue;
    #endregion TargetPropertying
    #endregion Private/Protected

    #region Setup Methods

    protected abstract T Evaluate(float curveEvaluation);
    protected abstract void ShaderPropertyApply(T value);

    void Awake()
    {
        // Only GO_TO_VALUEA starts backward; every other type heads toward _valueB first.
        m_forward = _type != ValueMovementType.GO_TO_VALUEA;
        ParseTargetProperty();
    }

    void OnEnable()
    {
        if (_activeOnEnable)
            Move();
    }
    #endregion Setup Methods

    #region Parsing Properties
    const string DEFAULT_TARGET_PROPERTY = "gameobject(optional)/component/property";
    public string _targetProperty = DEFAULT_TARGET_PROPERTY;

    /// <summary>
    /// Forms the loop accepts: "Child/Light/intensity" finds Child, then the component, then the
    /// member; "Light/intensity" uses this object when the first key names no nearby object;
    /// "Child/Shader/_Color" targets a material property; deeper paths such as
    /// "Child/Transform/position/x" add one chain node per middle key.
    /// </summary>
    void ParseTargetProperty()
    {
        if (string.IsNullOrEmpty(_targetProperty) || _targetProperty == DEFAULT_TARGET_PROPERTY)
        {
            _targetProperty = null;
            return;
        }

        string[] keys = _targetProperty.Split('/');
        // A path needs at least one slash.
        if (keys.Length <= 1)
        {
            ParseFailed("[ValueMovement] Wrong string format for target parsing, did you forget slashs '/' ?");
            return;
        }
        string errorCheck;
        Transform parsedTransform = null;
        for (int i = 0; i < keys.Length; ++i)
        {
            // The first key is tried as an object name, and only then as a component on this
            // object.
            if (i == 0)
            {
                parsedTransform = ParseTransform(keys[i]);
                if (parsedTransform == null)
                {
                    parsedTransform = transform;
                    errorCheck = ParseComponent(keys[i], parsedTransform);
                    if (errorCheck != string.Empty)
                    {
                        ParseFailed(", on key " + i + " : " + errorCheck + ", plus there is no gameObject child, direct parent or equivalent level going by the name '" + keys[i] + "'");
                        return;
                    }
                }
            }
            else if (i == keys.Length - 1)
            {
                // When a chain exists, the last member must have type T; the step before adds the
                // previous member's value as a new node if a middle key named one.
                if (m_parsedValue != null)
                {
                    AddChainFromParse();
                    errorCheck = ParseField(keys[i], true);
                    if (errorCheck != string.Empty)
                    {
                        ParseFailed(", on key " + i + " : " + errorCheck);
                        return;
                    }
                }
                else
                {
                    // With no component chain, the last key is a shader property; a two-key path
                    // whose first key was an object has no renderer here and gets the error that a
                    // component or Shader must come first.
                    errorCheck = ParseShaderField(keys[i], m_parsedRenderer, true);
                    if (errorCheck != string.Empty)
                    {
                        ParseFailed(", on key " + i + " : " + errorCheck);
                        return;
                    }
                }
            }
            else if (i == 1 && m_parsedValue == null)
            {
                errorCheck = ParseComponent(keys[i], parsedTransform);
                if (errorCheck != string.Empty)
                {
                    ParseFailed(", on key " + i + " : " + errorCheck);
                    return;
                }
            }
            else if (m_parsedValue != null)
            {
                AddChainFromParse();
                errorCheck = ParseField(keys[i], false);
                if (errorCheck != string.Empty)
                {
                    ParseFailed(", on key " + i + " : " + errorCheck);
                    return;
                }
            }
            else
            {
                // Shader paths allow exactly one key after "Shader"; any further middle key lands
                // here.
                ParseFailed(", on key " + i + " : Parsed Shader can only have one key left, no more, no less");
                return;
            }
        }
        m_parsedTargetProperty = true;
        // Writes _current to the target as soon as parsing succeeds.
        SetParsedValue();
    }

    /// <summary>
    /// Reads the head node's member value and pushes it as a new head whose _next is the old one; a
    /// head with no member named yet, or a null value, adds nothing.
    /// </summary>
    void AddChainFromParse()
    {
        object parsedObject = null;
        if (m_parsedValue._parsedProperty != null)
            parsedObject = m_parsedValue._parsedProperty.GetValue(m_parsedValue._parsedObject, null);
        else if (m_parsedValue._parsedField != null)
            parsedObject = m_parsedValue._parsedField.GetValue(m_parsedValue._parsedObject);

        if (parsedObject != null)
            m_parsedValue = new ParsedFieldChain(parsedObject, m_parsedValue);
    }

    /// <summary>
    /// Looks in this object's children, then takes the parent by name, then the parent's children,
    /// so siblings are reachable too.
    /// </summary>
    Transform ParseTransform(string key)
    {
        Transform parsedTransform;
        parsedTransform = transform.Find(key);
        if (parsedTransform == null && transform.parent != null)
        {
            if (transform.parent.name == key)
                parsedTransform = transform.parent;
            else
                parsedTransform = transform.parent.Find(key);
        }
        return parsedTransform;
    }

    string ParseComponent(string key, Transform targetObject)
    {
        // "Shader" is a reserved key meaning the object's Renderer; any other key is looked up as
        // a component type name.
        if (key == "Shader")
            m_parsedRenderer = targetObject.GetComponent<Renderer>();
        else
            m_parsedValue = new ParsedFieldChain(targetObject.GetComponent(key), null);

        if (key == "Shader" && m_parsedRenderer == null)
            return ", the target gameobject lacks a renderer to change a shader property";
        else if (key != "Shader" && m_parsedValue._parsedObject == null)
        {
            // Which message is returned depends on whether the name resolves to a type in the
            // executing assembly.
            if (Assembly.GetExecutingAssembly().GetType(key) == null)
                return ", this component type name '" + key + "' is not recognized, be wary of spaces and capitals";
            return ", there is no " + key + " component on the targeted gameobject.";
        }

        return string.Empty;
    }
    string ParseField(string key, bool requireMovementType)
    {
        // Both lookups run; a property is accepted first, and the field is checked only when the
        // property is missing or, for the last key, of another type.
        m_parsedValue._parsedProperty = m_parsedValue._parsedObject.GetType().GetProperty(key);
        m_parsedValue._parsedField = m_parsedValue._parsedObject.GetType().GetField(key);

        if (m_parsedValue._parsedProperty == null || (requireMovementType && m_parsedValue._parsedProperty.PropertyType != typeof(T)))
        {
            if (m_parsedValue._parsedField == null || (requireMovementType && m_parsedValue._parsedField.FieldType != typeof(T)))
            {
                string errorCheck = string.Empty;
                if (m_parsedValue._parsedProperty == null && m_parsedValue._parsedField == null)
                    errorCheck += ", there is no property or field on this component going by the name '" + key + "', be wary of spaces and capitals";
                else
                    errorCheck += ", the property " + key + " of type " + (m_parsedValue._parsedProperty != null ? m_parsedValue._parsedProperty.PropertyType : m_parsedValue._parsedField.FieldType) + " doesn't match the requested " + typeof(T) + " type";

                // On failure the message lists the object's public properties and fields, filtered
                // to type T for the last key, to help correct the path.
                PropertyInfo[] properties = m_parsedValue._parsedObject.GetType().GetProperties();
                MemberInfo[] fields = m_parsedValue._parsedObject.GetType().GetFields();

                errorCheck += "\n Here is a list of available properties and fields " + (requireMovementType ? " of type " + typeof(T) : string.Empty) + " for this object " + m_parsedValue._parsedObject.GetType().Name + " : \n";

                foreach (PropertyInfo member in properties)
                {
                    if (!requireMovementType || member.PropertyType == typeof(T))
                        errorCheck += " ; " + member.Name;
                }
                errorCheck += "\n";
                foreach (FieldInfo member in fields)
                {
                    if (!requireMovementType || member.FieldType == typeof(T))
                        errorCheck += " ; " + member.Name;
                }
                return errorCheck;
            }
        }
        return string.Empty;
    }

    string ParseShaderField(string key, Renderer target, bool requireMovementType)
    {
        if (target == null)
            return "A component, or 'Shader', must come before the last key.";
        // The material must expose the named property before the type is considered.
        bool parsedFieldCheck = target.material.HasProperty(key);
        if (!parsedFieldCheck)
            return "This shader property " + key + " does not exist, You might want to look into the shader code to see the property name.";

        // The match is by T's type name alone: Color, Single, Int32 and Vector3 pass, any other T
        // fails.
        switch (typeof(T).Name)
        {
            case "Color":
                parsedFieldCheck = true;
                break;
            case "Single":
                parsedFieldCheck = true;
                break;
            case "Int32":
                parsedFieldCheck = true;
                break;
            case "Vector3":
                parsedFieldCheck = true;
                break;
            default:
                return "[ValueMovement] This type of Value movement cannot handle Shader properties.";
        }

        if (!parsedFieldCheck)
            return "[ValueMovement] This shader property " + key +
                   " has not the adequat type, You might want to look into the shader code to see the property type.";

        // Stored for ShaderPropertyApply, which subclasses pair with m_parsedRenderer.
        m_parsedShaderProperty = key;
        return string.Empty;
    }

    /// <summary>
    /// Clearing the chain and the flag turns SetParsedValue into a no-op for this component.
    /// </summary>
    void ParseFailed(string logError)
    {
        if (!string.IsNullOrEmpty(logError))
            Debug.LogError("[ValueMovement] Parsing failed on " + name + " => " + logError);
        m_parsedValue = null;
        m_parsedTargetProperty = false;
    }
    #endregion Parsing Properties

    #region Movement Methods

    public void Stop()
    {
        // Only a running move is halted; for REVERSIBLE the direction flips, so the next Move
        // heads back from wherever the value stopped.
        if (m_currentMove != null && m_activated)
        {
            StopCoroutine(m_currentMove);
            if (_type == ValueMovementType.REVERSIBLE)
                m_forward = !m_forward;
        }
        m_activated = false;
        // A delayed Move still waiting is dropped too.
        CancelInvoke("Move");
    }

    #region Public MoveTo
    public void MoveToA()
    {
        Move(ValueMovementType.GO_TO_VALUEA);
    }

    public void MoveToB()
    {
        Move(ValueMovementType.GO_TO_VALUEB);
    }
    #endregion Public MoveTo

    #region Public Move

    /// <summary>
    /// m_ratio is set to the starting end of the given direction, so the leg takes the full
    /// _duration unless a start type below resets it again.
    /// </summary>
    public void Move(ValueStartType startType, ValueMovementType moveType, bool forward)
    {
        m_forward = forward;
        m_ratio = m_forward ? 0 : 1;
        Move(startType, moveType);
    }

    public void Move(ValueStartType startType, ValueMovementType moveType)
    {
        if (startType == ValueStartType.START_W_A)
        {
            // Stopped first, so a running REVERSIBLE move doesn't turn the new direction around.
            Stop();
            _current = _valueA;
            m_forward = true;
            m_ratio = 0;
        }
        else if (startType == ValueStartType.START_W_B)
        {
            Stop();
            _current = _valueB;
            m_forward = false;
            m_ratio = 1;
        }

        Move(moveType);
    }

    public void Move(ValueMovementType moveType)
    {
        _type = moveType;
        Move();
    }

    /// <summary>
    /// A positive delay starts the move later through Invoke; Stop cancels that pending call.
    /// </summary>
    public void Move(ValueMovementType moveType, float delay)
    {
        _type = moveType;
        if (delay > .0f)
            Invoke("Move", delay);
        else
            Move();
    }

    public void Move()
    {
        switch (_type)
        {
            case ValueMovementType.GO_TO_VALUEA:
                {
                    m_forward = false;
                    break;
                }
            case ValueMovementType.GO_TO_VALUEB:
                {
                    m_forward = true;
                    break;
                }
            case ValueMovementType.GO_N_BACK:
                {
                    // A finished GO_N_BACK restarts from whichever end it rests on; one stopped
                    // midway keeps its direction.
                    if (m_ratio == 1f)
                        m_forward = false;
                    else if (m_ratio == 0f)
                        m_forward = true;
                    break;
                }
        }

        // Stop comes after the direction is chosen, so calling Move on a running REVERSIBLE move
        // flips it and reverses the motion midway.
        Stop();

        m_activated = true;
        // Coroutines cannot start on an inactive object, so the move is refused with an error
        // instead.
        if (gameObject.activeInHierarchy)
            m_currentMove = StartCoroutine(MovementCoroutine());
        else
            Debug.LogError(gameObject.name + " is not active, yet you are trying to activate its value movement, movement canceled");
    }

    #endregion Public Move

    #endregion Movement Methods

    #region Debug Methods
    public bool _debugActive;
    bool m_debugActive;

    void Update()
    {
        // Toggling _debugActive in the inspector starts a move on the rising edge and stops it on
        // the falling edge, once each.
        if (_debugActive && !m_debugActive)
        {
            Move();
            m_debugActive = true;
        }
        else if (!_debugActive && m_debugActive)
        {
            Stop();
            m_debugActive = false;
        }
    }
    #endregion Debug Methods

    #region Moving

    float m_elapsed;
    float m_moveDuration;
    /// <summary>
    /// Time left in the current leg only, not in the whole sequence.
    /// </summary>
    public float RemainingMoveTime
    {
        get { return m_moveDuration - m_elapsed; }
    }

    System.Collections.IEnumerator MovementCoroutine()
    {
        bool loopFlag = true;
        bool repeatOnce = true;
        while (loopFlag)
        {
            // The leg length scales with the share of the way left. Example: _duration 2 at ratio
            // 0.75 heading back to _valueA gives 1.5 s, and heading forward gives 0.5 s.
            m_moveDuration = _duration * (m_forward ? (1 - m_ratio) : m_ratio);
            // The ratio is then reset to the leg's start because Evaluate measures progress from
            // m_origin, not from the old ratio.
            m_ratio = m_forward ? 0 : 1;
            m_origin = _current;

            // A zero duration snaps to the end value in the same frame and sets the ratio to that
            // end.
            if (_duration == 0f)
            {
                if (m_forward)
                    _current = _valueB;
                else
                    _current = _valueA;
                m_ratio = m_forward ? 1 : 0;
                SetParsedValue();
            }
            else
            {
                m_elapsed = 0;

                while ((m_forward && m_ratio < 1) || (!m_forward && m_ratio > 0))
                {
                    m_elapsed += Time.deltaTime;

                    // Going backward, the ratio falls from 1 to 0 while Evaluate interpolates
                    // _valueA toward m_origin, so the value still starts at m_origin. A zero
                    // m_moveDuration with nonzero _duration gives an infinite quotient, which the
                    // clamp turns into the end in one frame.
                    if (m_forward)
                        m_ratio = (m_elapsed / m_moveDuration);
                    else
                        m_ratio = 1 - (m_elapsed / m_moveDuration);
                    m_ratio = Mathf.Clamp(m_ratio, 0f, 1f);

                    // Curve output, not the raw ratio, drives the interpolation.
                    _current = Evaluate(_movementCurve.Evaluate(m_ratio));

                    SetParsedValue();

                    yield return 0;
                }
            }

            switch (_type)
            {
                // Flips and waits, then loops until Stop.
                case ValueMovementType.PING_PONG:
                    {
                        m_forward = !m_forward;
                        yield return new WaitForSeconds(_delayBetweenMoves);
                        break;
                    }
                // Runs exactly two legs with one pause between them, ending pointed the way it
                // began.
                case ValueMovementType.GO_N_BACK:
                    {
                        m_forward = !m_forward;
                        if (repeatOnce)
                        {
                            yield return new WaitForSeconds(_delayBetweenMoves);
                            repeatOnce = false;
                        }
                        else
                            loopFlag = false;
                        break;
                    }
                // Ends after one leg pointed back, so the next Move returns the other way.
                case ValueMovementType.REVERSIBLE:
                    {
                        m_forward = !m_forward;
                        loopFlag = false;
                        break;
                    }
                default:
                    {
                        loopFlag = false;
                        break;
                    }
            }
        }
        // Reached only when the coroutine runs to the end; Stop clears the flag itself.
        m_activated = false;
    }

    void SetParsedValue()
    {
        // With nothing parsed there is no target; _current still holds the value.
        if (!m_parsedTargetProperty)
            return;

        if (m_parsedValue != null)
        {
            // Refreshes every intermediate object from its owner first, so value-type copies such
            // as a Vector3 read from a property are current before the write.
            m_parsedValue.Update();
            m_parsedValue.SetValue(_current);
        }
        else
            ShaderPropertyApply(_current);
    }
    #endregion Moving

    /// <summary>
    /// One link in a reflection path: _parsedObject is the object whose member, property before
    /// field, gets written, and _next is the link for the owner it was read from; the head holds
    /// the deepest object.
    /// </summary>
    public class ParsedFieldChain
    {
        public PropertyInfo _parsedProperty;
        public FieldInfo _parsedField;
        public object _parsedObject;
        public ParsedFieldChain _next;
        public ParsedFieldChain(object parsedObject, ParsedFieldChain next)
        {
            _parsedObject = parsedObject;
            _next = next;
        }

        public void SetValue(object value)
        {
            if (_parsedProperty != null)
                _parsedProperty.SetValue(_parsedObject, value, null);
            else if (_parsedField != null)
                _parsedField.SetValue(_parsedObject, value);

            // Writes the changed object back into its owner, which a boxed value-type copy such as
            // a position needs, and continues up the chain.
            if (_next != null)
                _next.SetValue(_parsedObject);
        }

        public void Update()
        {
            if (_next != null)
            {
                _next.Update();
                // Reads this object fresh from the owner's member after the owner itself was
                // refreshed.
                _parsedObject = _next._parsedField != null ? _next._parsedField.GetValue(_next._parsedObject) : _next._parsedProperty.GetValue(_next._parsedObject, null);
            }
        }
    }
}
